/*
 * Edits the incidents profile and starts password recovery. On open, the name, e-mail and password
 * fields are filled from the profile string stored in the PerfilIncid parameter. Saving trims the
 * three values and checks them in order: name and password must be non-empty, the e-mail must pass
 * IsEmail, and both consent boxes must be ticked. Only then are the values chained into a new
 * profile string, which overwrites the parameter before the screen closes. Recovery sends only the
 * e-mail to the server and shows its reply message.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using AndroidHUD;
using Misarex.BL.Managers;
using Misarex.SAL;

namespace Misarex.Droid.Screens
{
	/// <summary>
	/// The incidents profile (name, e-mail, password), kept in the parameter PerfilIncid9 as a URL
	/// whose query IncidenciasListado and Core.Helpers.PerfilIncidCompleto read; and password recovery.
	/// </summary>
	[Activity(Label = "IncidenciasRegistro", Theme = "@android:style/Theme.NoTitleBar", ScreenOrientation = ScreenOrientation.Portrait)]
	public class IncidenciasRegistro : BaseScreen
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.incidencias_registro);

			ConfigCategoria(Misarex.Constants.IdCatIncidencias);

			var txtNombre = FindViewById<EditText>(Resource.Id.txtNombre);
			var txtEmail = FindViewById<EditText>(Resource.Id.txtEmail);
			var txtPassword = FindViewById<EditText>(Resource.Id.txtPassword);
			// The profile's default is empty, and each field is read from it by name.
			string perfil = ParametrosManager.GetParametroValue(Misarex.Constants.PerfilIncid, "");
			txtNombre.Text = Misarex.Core.Helpers.GetParamValueFromURL(perfil, "nombre");
			txtEmail.Text = Misarex.Core.Helpers.GetParamValueFromURL(perfil, "email");
			txtPassword.Text = Misarex.Core.Helpers.GetParamValueFromURL(perfil, "password");

			FindViewById<Button>(Resource.Id.cmdGuardar).Click += (sender, e) =>
			{
				string nombre = txtNombre.Text.Trim(), email = txtEmail.Text.Trim(), password = txtPassword.Text.Trim();
				// Only the first failed check is reported; nothing is saved until every check
				// passes.
				if (nombre == "" || password == "")
					Helpers.Alert(this, "Registro", "Escriba su nombre y una contraseña.");
				else if (!Misarex.Core.Helpers.IsEmail(email))
					Helpers.Alert(this, "Registro", "El correo electrónico no es válido.");
				else if (!FindViewById<CheckBox>(Resource.Id.chkTos).Checked || !FindViewById<CheckBox>(Resource.Id.chkLopd).Checked)
					Helpers.Alert(this, "Registro", "Debe aceptar las condiciones de uso y la política de privacidad.");
				else
				{
					// Starts from the literal "perfil" and appends one parameter per call, so each
					// field can later be read back with GetParamValueFromURL.
					string url = Misarex.Core.Helpers.AddParamToURL("perfil", "nombre", nombre);
					url = Misarex.Core.Helpers.AddParamToURL(url, "email", email);
					url = Misarex.Core.Helpers.AddParamToURL(url, "password", password);
					// The new profile replaces the old one completely.
					ParametrosManager.UpdateParametro(Misarex.Constants.PerfilIncid, url);
					Toast.MakeText(this, "Perfil guardado", ToastLength.Short).Show();
					Finish();
				}
			};

			FindViewById<Button>(Resource.Id.cmdRecuperarPass).Click += async (sender, e) =>
			{
				// Reads the e-mail box as it stands, so recovery works without saving the profile
				// first.
				string email = txtEmail.Text.Trim();
				if (!Misarex.Core.Helpers.IsEmail(email))
				{
					Helpers.Alert(this, "Recuperar contraseña", "Escriba el correo electrónico con el que se registró.");
					return;
				}
				if (!Helpers.HayInternet(this))
				{
					Helpers.Alert(this, "Error", "No hay conexión a Internet");
					return;
				}
				AndHUD.Shared.Show(this, "Enviando", -1, MaskType.Black);
				var result = await QueryServer.RecuperarPass(email, Misarex.Constants.TimeoutOnline);
				AndHUD.Shared.Dismiss(this);
				// The server's message is shown either way; only the title marks success or
				// failure.
				Helpers.Alert(this, result.Success ? "Recuperar contraseña" : "Error", result.Msg);
			};
		}
	}
}
