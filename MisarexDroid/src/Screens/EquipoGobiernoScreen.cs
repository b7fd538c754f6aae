/*
 * Shows a municipality's government team text. It reads the MunicipioID extra and loads that
 * municipality, leaving the screen if none is found, then wires the back button, sets fonts and
 * fills the text before configuring the header.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using System;
using Misarex.BL;
using Misarex.BL.Managers;
using Misarex.Core;
using Android.Views;

namespace Misarex.Droid.Screens
{
	[Activity(Label = "EquipoGobierno", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@android:style/Theme.NoTitleBar")]			
	public class EquipoGobiernoScreen : BaseScreen
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.EquipoGobiernoScreen);
			Municipio municipio = null;

			// A missing extra yields -1, so only ids of zero or more are looked up.
			int munId = Intent.GetIntExtra("MunicipioID", -1);
			if (munId >= 0)
			{
				municipio = MunicipiosManager.GetMunicipio(munId, false);
			}
			// The return keeps the lines below from dereferencing a null municipio.
			if (municipio == null) { OnBackPressed(); return; }
			
			var btnBack = FindViewById<Button>(Resource.Id.btnBack);
			btnBack.Click += (object sender, EventArgs e) => 
			{
				OnBackPressed();
			};
			
			Typefaces.Set(btnBack, TF.BebasNeue);

			Typefaces.Set(FindViewById<TextView>(Resource.Id.labelDescripcion), TF.Segoe);
			
			TextView txtEquipoGobierno = FindViewById<TextView>(Resource.Id.textView2);
			Typefaces.Set(txtEquipoGobierno, TF.SegoeLight);
			txtEquipoGobierno.SetText(municipio.EquipoGobierno, TextView.BufferType.Normal);
				
			ConfigCabecera(LocalClassName);
		}
	}
}
