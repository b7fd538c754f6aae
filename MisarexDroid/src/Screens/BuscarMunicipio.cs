/*
 * Lets the user look up a municipality by postal code and download its data from the server. The
 * button handler checks for a connection and a valid code that is not stored yet, then starts a
 * server refresh tagged "BuscarMunicipio" and disables the button. The outcome arrives through the
 * UpdateManager.UpdateFinished event rather than the refresh callback. HandleFinishedUpdate reacts
 * only to full-data updates with that tag: it re-enables the button, shows a result message and,
 * on success, makes the new municipality current.
 */
using System;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.OS;

using Misarex.BL.Managers;

namespace Misarex.Droid.Screens
{
	[Activity(Label = "Buscar Municipio", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class BuscarMunicipio : BaseScreen
	{		
		private Button cmdBuscar;
		private EditText txtCodigoPostal;

		/// <summary>
		/// mHandler is not used by any code in this class.
		/// </summary>
		Handler mHandler = new Handler();

		#region Ciclo de vida

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			
			SetContentView(Misarex.Droid.Resource.Layout.BuscarMunicipio);

			cmdBuscar 		= FindViewById<Button>(Misarex.Droid.Resource.Id.buscar_postal_submit);
			cmdBuscar.Click += new EventHandler(cmdBuscar_click);
			
			txtCodigoPostal = FindViewById<EditText>(Misarex.Droid.Resource.Id.buscar_muni_code);

			// Subscribed for the screen's whole life, so an update that finishes while it is
			// paused still restores the button and shows its result.
			UpdateManager.UpdateFinished += new EventHandler(HandleFinishedUpdate);        
		}

		protected override void OnResume()
		{
			base.OnResume ();

			// Runs on every resume, so returning to this screen puts the keyboard back on the
			// postal code field.
			Helpers.ShowKeyboard(txtCodigoPostal, this);

		}

		protected override void OnPause()
		{		
			base.OnPause();            
		}

		protected override void OnDestroy()
		{
			// Removal matches the delegate by target and method, so this new instance removes the
			// handler added in OnCreate.
			UpdateManager.UpdateFinished -= new EventHandler(HandleFinishedUpdate);              
			base.OnDestroy();
		}
		
		#endregion
			
		#region Apretar boton Buscar
			
		public void cmdBuscar_click(System.Object sender, System.EventArgs ea)
		{
			if (!Helpers.HayInternet (this))
			{
				AppLogManager.AddLog("cmdBuscar Municipio NoHayInternet");

				new AlertDialog.Builder (this)	
					.SetMessage (Misarex.Droid.Resource.String.NoHayInternet)
					.SetTitle (Misarex.Droid.Resource.String.ErrorTitle)
					.SetPositiveButton (Misarex.Droid.Resource.String.Aceptar, (object s, DialogClickEventArgs args) => {})					
					.Show ();		    

				return;
			}
			
			int cpostal;
			bool okParse = int.TryParse(txtCodigoPostal.Text, out cpostal);
			// TryParse rejects empty or non-numeric text, and zero or negative values are refused
			// too; "08001" passes as 8001 because leading zeros are dropped.
			if (String.IsNullOrEmpty(txtCodigoPostal.Text) || !okParse || cpostal <= 0)
			{
				AppLogManager.AddLog("cmdBuscar Municipio cp no valido");

				new AlertDialog.Builder (this)	
					.SetMessage (Misarex.Droid.Resource.String.CodigoPostalIncorrecto)
					.SetTitle (Misarex.Droid.Resource.String.ErrorTitle)
					.SetPositiveButton (Misarex.Droid.Resource.String.Aceptar, (object s, DialogClickEventArgs args) => {})					
					.Show ();		    

				return;
			}			
				
			// A code that is already stored gets a notice and no refresh.
			var cp = CodigosPostalesManager.GetCodigoPostalPorCPostal(cpostal);
			if (cp != null)
			{
				AppLogManager.AddLog("cmdBuscar Municipio cp:" + cpostal.ToString() + " ya existe");

				new AlertDialog.Builder(this)
					.SetMessage(Misarex.Droid.Resource.String.MsgCodigoPostalExiste)
					.SetTitle("Aviso")
					.SetPositiveButton(Misarex.Droid.Resource.String.Aceptar, (object s, DialogClickEventArgs args) => {})
					.Show();		    

				return;
			}
			
			// ocultamos el keyboard
			InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
			imm.HideSoftInputFromWindow(txtCodigoPostal.WindowToken, 0);
							
			// Disabling the button keeps a second tap from starting another refresh;
			// RestaurarCmdBuscar re-enables it when the tagged update finishes.
			cmdBuscar.Text = this.Resources.GetString (Misarex.Droid.Resource.String.Actualizando)+"...";
			cmdBuscar.Enabled = false;

			AppLogManager.AddLog("cmdBuscar Municipio cp:" + cpostal.ToString());
			// The text was validated above, so this parses to cpostal. The empty callback is fine
			// because the result is handled in HandleFinishedUpdate, which matches the
			// "BuscarMunicipio" source and relies on the true passed for ShowMensaje.
			UpdateManager.RefreshDataFromServer(int.Parse(txtCodigoPostal.Text), Misarex.Constants.TimeoutOnline, true, "BuscarMunicipio", (UpdateFinishedEventArgs arg) => 
			    {                                		
				});
			}

			private void HandleFinishedUpdate(object sender, EventArgs ea)
			{
				UpdateFinishedEventArgs args = ea as UpdateFinishedEventArgs;
				if (args != null)
				{
					// Updates from other screens or of other types also raise this event and are
					// ignored here.
					if (args.UpdateType == UpdateType.FullData && args.UpdateSource == "BuscarMunicipio")
					{
						// The button is restored before any dialog, whatever the outcome.
						RestaurarCmdBuscar();

						Helpers.HandleFinishedUpdate_ServerData(this, args, (MisarexApp)Application);
												
						// A success still needs a positive code and ShowMensaje; anything else is
						// treated as a failed refresh below.
						if (args.Success && args.CPostal > 0 && args.ShowMensaje)
						{
							var muni = MunicipiosManager.GetMunicipioPorCodigoPostal(args.CPostal, false);
							if (muni != null)
							{
								((MisarexApp)Application).SetMuniValues(muni.ID, muni.Poblacion, muni.Provincia);

					// Only OK navigates: ClearTop returns to InicioScreen and closes the screens
					// stacked above it.
					Helpers.Alert(this,
					"Aviso",
					Resources.GetString(Misarex.Droid.Resource.String.MsgCargadoNuevoMunicipio, muni.Poblacion),
					false,
					(Result res) =>
					{
						if (res == Result.Ok)
						{
                            var theIntent = new Intent(this, typeof(InicioScreen));
                            theIntent.SetFlags(ActivityFlags.ClearTop);
                            StartActivity(theIntent);
						}});
							}
							else
							{
					// Reached when the refresh reported success but the code still maps to no
					// stored municipality.
					Helpers.Alert(this,
					"Aviso",
					Resources.GetString(Misarex.Droid.Resource.String.ErrorRefreshingData),
					false,
					(Result res) =>
					{
					});
							}
						}
						else
						{
							Helpers.Alert(this,
							"Aviso",
							Resources.GetString(Misarex.Droid.Resource.String.ErrorRefreshingData),
							false,
							(Result res) =>
							{
							});
				
										// The failure branch also logs the code as a
										// communications error.
										AppLogManager.AddLog("Add Municipio error comunicaciones cp:" + args.CPostal.ToString());
						}
				}
				}
			}
				
			private void RestaurarCmdBuscar()
			{
				cmdBuscar.Text = this.Resources.GetString (Misarex.Droid.Resource.String.BuscarBoton);
				cmdBuscar.Enabled = true;
			}

		#endregion
	}
}
