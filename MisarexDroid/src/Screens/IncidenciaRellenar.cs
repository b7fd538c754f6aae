/*
 * Holds the incident form's state in fields: the type dialog and the map screen's result fill
 * them, and Enviar reads them all when sending. Enviar checks, in order, that a type is chosen, a
 * place is set and there is a connection. It then builds a multipart form from the stored profile,
 * the current municipality, the form's values and the photo's bytes. It posts the form with
 * QueryServer.SendCommand under a progress overlay. It ends with a confirmation that closes the
 * screen, or with an error that leaves the form open for another try.
 */
using System.IO;
using System.Net.Http;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using AndroidHUD;
using Misarex.BL.Managers;
using Misarex.Core;
using Misarex.SAL;
using Square.Picasso;

namespace Misarex.Droid.Screens
{
	/// <summary>
	/// The incident form: the photo (extra RutaImagen), a type, a comment and the place picked on the
	/// map (IncidenciaGeoloc), sent with the profile's name, e-mail and password.
	/// </summary>
	[Activity(Label = "IncidenciaRellenar", Theme = "@android:style/Theme.NoTitleBar", ScreenOrientation = ScreenOrientation.Portrait)]
	public class IncidenciaRellenar : BaseScreen
	{
		/// <summary>
		/// Request code that lets OnActivityResult tell the map screen's answer apart from any
		/// other result.
		/// </summary>
		private const int REQUEST_GEOLOC = 1;
		protected string rutaImagen;
		protected string tipo;
		/// <summary>
		/// Both coordinates stay 0.0 until the map screen answers, and Enviar reads that pair as
		/// "no place picked yet".
		/// </summary>
		protected double lat;
		protected double lng;
		/// <summary>
		/// Starts empty so the form always has a non-null address, even when no place has been
		/// picked.
		/// </summary>
		protected string direccion = "";
		protected TextView lblLocalizacion;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.incidencia_rellenar);

			ConfigCategoria(Misarex.Constants.IdCatIncidencias);

			rutaImagen = Intent.GetStringExtra("RutaImagen");
			// The photo path arrives as an extra and is shown from the file itself; Enviar later
			// reads the same file for upload.
			Picasso.With(this).Load(new Java.IO.File(rutaImagen)).Into(FindViewById<ImageView>(Resource.Id.imgView));
			lblLocalizacion = FindViewById<TextView>(Resource.Id.lblLocalizacion);

			var btnTipo = FindViewById<Button>(Resource.Id.TipoIncidencia);
			btnTipo.Click += (sender, e) =>
			{
				string[] tipos = Resources.GetStringArray(Resource.Array.tipos_incidencia);
				new AlertDialog.Builder(this)
					.SetTitle(Resource.String.tipo_incidencia_prompt)
					.SetItems(tipos, (object s, DialogClickEventArgs args) =>
					{
						// args.Which indexes the same array the dialog lists, so the stored type
						// is the exact text the user tapped.
						tipo = tipos[args.Which];
						btnTipo.Text = tipo;
					})
					.Show();
			};

			FindViewById<Button>(Resource.Id.cmdGeoloc).Click += (sender, e) =>
			{
				var intent = new Intent(this, typeof(IncidenciaGeoloc));
				intent.PutExtra("callFrom", "Incidencias");
				// Passes the current coordinates, which are 0.0 before the first pick.
				intent.PutExtra("lat", lat);
				intent.PutExtra("lng", lng);
				StartActivityForResult(intent, REQUEST_GEOLOC);
			};

			FindViewById<Button>(Resource.Id.cmdEnviar).Click += (sender, e) => Enviar();
		}

		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);
			if (requestCode == REQUEST_GEOLOC && resultCode == Result.Ok)
			{
				// A missing address extra becomes "" so that StringContent never gets null; the
				// coordinates fall back to 0.0.
				direccion = data.GetStringExtra("address") ?? "";
				lat = data.GetDoubleExtra("lat", 0.0);
				lng = data.GetDoubleExtra("lng", 0.0);
				lblLocalizacion.Text = direccion;
			}
		}

		private async void Enviar()
		{
			if (string.IsNullOrEmpty(tipo))
			{
				Helpers.Alert(this, "Incidencia", "Elija el tipo de incidencia.");
				return;
			}
			if (lat == 0.0 && lng == 0.0)
			{
				Helpers.Alert(this, "Incidencia", "Indique en el mapa el lugar de la incidencia.");
				return;
			}
			if (!Helpers.HayInternet(this))
			{
				Helpers.Alert(this, "Error", "No hay conexión a Internet");
				return;
			}

			// Past the limit of sends the device is blocked silently: it is told the incident went.
			if (!Misarex.Core.Helpers.ControlMaxAcciones("EnvioIncidencia", 10, 3, 60))
			{
				// The profile is stored as one URL-style string, and each field is pulled out of
				// it by its parameter name.
				string perfil = ParametrosManager.GetParametroValue(Misarex.Constants.PerfilIncid, "");
				var form = new MultipartFormDataContent();
				form.Add(new StringContent(Misarex.Core.Helpers.GetParamValueFromURL(perfil, "nombre")), "nombre");
				form.Add(new StringContent(Misarex.Core.Helpers.GetParamValueFromURL(perfil, "email")), "email");
				form.Add(new StringContent(Misarex.Core.Helpers.GetParamValueFromURL(perfil, "password")), "password");
				form.Add(new StringContent(((MisarexApp)Application).CodigoMuni.ToString()), "muni");
				form.Add(new StringContent(tipo), "tipo");
				form.Add(new StringContent(FindViewById<EditText>(Resource.Id.txtComentarios).Text), "comentario");
				form.Add(new StringContent(lat.ToStringCoords()), "lat");
				form.Add(new StringContent(lng.ToStringCoords()), "lng");
				form.Add(new StringContent(direccion), "direccion");
				// The whole image is read into memory and sent under its own file name.
				form.Add(new ByteArrayContent(File.ReadAllBytes(rutaImagen)), "imagen", Path.GetFileName(rutaImagen));

				// The overlay is shown before the await and is dismissed only once the server
				// answers or the timeout ends.
				AndHUD.Shared.Show(this, "Enviando", -1, MaskType.Black);
				var result = await QueryServer.SendCommand("envio_incid", form, Misarex.Constants.TimeoutSendIncid);
				AndHUD.Shared.Dismiss(this);
				if (!result.Success)
				{
					Helpers.Alert(this, "Error", "No se ha podido enviar la incidencia: " + result.Msg);
					return;
				}
			}
			// Reached both after a successful send and when the limit check skipped the send;
			// closing the alert closes the form.
			Helpers.Alert(this, "Incidencia enviada", "Gracias. Puede seguir su estado en Mis incidencias.", false, (res) => Finish());
		}
	}
}
