/*
 * Dialog-styled screen that asks whether to add a detected municipality, whose postal code, town
 * and province come in as intent extras. With no postal code (0) it stops after loading the
 * layout, so the buttons get no handlers. When OK is tapped, the screen checks the connection and
 * whether the postal code is already known. In either of those cases it shows an alert whose
 * button closes the screen. Otherwise it closes and hands the three values to InicioScreen with
 * "oper" set to "nuevo_municipio".
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Preferences;
using Android.Content;

namespace Misarex.Droid.Screens
{
	[Activity (Label = "Misarex.es", Theme="@android:style/Theme.Dialog", ScreenOrientation=Android.Content.PM.ScreenOrientation.Portrait)]			
	public class NuevoMunicipio : Android.App.Activity
	{
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			SetContentView (Resource.Layout.NuevoMunicipio);
			int cPostal = this.Intent.GetIntExtra ("cpostal",0);
			if (cPostal == 0) return;
			string poblacion = this.Intent.GetStringExtra ("poblacion");
			string provincia = this.Intent.GetStringExtra ("provincia");
			TextView txTitle = FindViewById<TextView> (Resource.Id.txtTitle);
			txTitle.Text = poblacion+" "+provincia;
			TextView txtRespuesta = FindViewById<TextView> (Resource.Id.txtRespuesta);
			// With town X, province Y and code N this reads "Detectado municipio X Y con código
			// postal N." followed by the question.
			txtRespuesta.Text = "Detectado municipio "+poblacion+" "+provincia+" con código postal "+cPostal+".\n\n¿Agregarlo a su lista?";
			Button btnCancelar = FindViewById<Button> (Resource.Id.btnCancelar);
			btnCancelar.Click += (object sender, EventArgs e) => {
				Finish();
			};
			Button btnOk = FindViewById<Button> (Resource.Id.btnOk);
			btnOk.Click += (object sender, EventArgs e) => {
				// The alerts below are shown on this screen, which closes with them.
				if (!Helpers.HayInternet(this))
				{
					new AlertDialog.Builder(this).SetMessage(Resource.String.noconnection).SetTitle(Resource.String.atentto).SetPositiveButton(Resource.String.cerrar, (s, args)=>{ Finish(); }).Show();
					return;
				}
				// A non-null result means this postal code is already stored, so nothing is
				// forwarded.
				if (Misarex.BL.Managers.CodigosPostalesManager.GetCodigoPostalPorCPostal(cPostal) != null)
				{
					new AlertDialog.Builder(this).SetMessage(Resource.String.muni_yadisponible).SetTitle(Resource.String.atentto).SetPositiveButton(Resource.String.cerrar, (s, args)=>{ Finish(); }).Show();
					return;					
				}
				// Finish only marks the screen to close, so the intent below is still built and
				// started from it.
				Finish();
				Intent theIntent = new Intent(this, typeof(InicioScreen));
				theIntent.PutExtra ("oper","nuevo_municipio");
				theIntent.PutExtra ("cpostal",cPostal);
				theIntent.PutExtra ("poblacion",poblacion);
				theIntent.PutExtra ("provincia",provincia);
				// ClearTop with SingleTop passes the data to an existing InicioScreen rather than
				// creating another one.
				theIntent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
				StartActivity(theIntent);
			};
		}
	}
}
