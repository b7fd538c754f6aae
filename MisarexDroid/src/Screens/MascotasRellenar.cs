/*
 * Collects a report of a pet that was seen and posts it to the server as a multipart form. The
 * photo path arrives with the intent. The place comes back from IncidenciaGeoloc through
 * OnActivityResult, which sets lat, lng and direccion, and Enviar later reads them. Before
 * building the form, Enviar checks in turn the photo's size, that a place was picked, and that the
 * device has a connection.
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
	/// The form of a pet seen: its photo (extra RutaImagen), a description and the place picked on
	/// the map (IncidenciaGeoloc), sent to the municipality, which publishes it once approved.
	/// </summary>
	[Activity(Label = "MascotasRellenar", Theme = "@android:style/Theme.NoTitleBar", ScreenOrientation = ScreenOrientation.Portrait)]
	public class MascotasRellenar : BaseScreen
	{
		/// <summary>
		/// This request code must match the one checked in OnActivityResult.
		/// </summary>
		private const int REQUEST_GEOLOC = 1;
		protected string rutaImagen;
		protected double lat;
		protected double lng;
		protected string direccion = "";
		protected TextView lblLocalizacion;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.mascotas_rellenar);

			ConfigCategoria((int)TipoCategoria.Mascotas);

			rutaImagen = Intent.GetStringExtra("RutaImagen");
			Picasso.With(this).Load(new Java.IO.File(rutaImagen)).Into(FindViewById<ImageView>(Resource.Id.imgView));
			lblLocalizacion = FindViewById<TextView>(Resource.Id.lblLocalizacion);

			FindViewById<Button>(Resource.Id.cmdGeoloc).Click += (sender, e) =>
			{
				var intent = new Intent(this, typeof(IncidenciaGeoloc));
				intent.PutExtra("callFrom", "Mascotas");
				// The map gets the current pick, which is 0/0 before the first one.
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
				// A missing address becomes "", so the form's StringContent never receives null.
				direccion = data.GetStringExtra("address") ?? "";
				lat = data.GetDoubleExtra("lat", 0.0);
				lng = data.GetDoubleExtra("lng", 0.0);
				lblLocalizacion.Text = direccion;
			}
		}

		private async void Enviar()
		{
			// InJustDecodeBounds fills only OutWidth and OutHeight, without loading the pixels.
			var size = new BitmapFactory.Options { InJustDecodeBounds = true };
			BitmapFactory.DecodeFile(rutaImagen, size);
			// Both sides must reach ANCHO_IMG_MASCOTA; one short side is enough to refuse the
			// photo.
			if (size.OutWidth < Misarex.Constants.ANCHO_IMG_MASCOTA || size.OutHeight < Misarex.Constants.ANCHO_IMG_MASCOTA)
			{
				Helpers.Alert(this, "Mascota", "La foto es demasiado pequeña. Haga otra foto.");
				return;
			}
			// 0/0 is the unset value, so a place picked exactly at 0/0 also counts as none.
			if (lat == 0.0 && lng == 0.0)
			{
				Helpers.Alert(this, "Mascota", "Indique en el mapa dónde ha visto la mascota.");
				return;
			}
			if (!Helpers.HayInternet(this))
			{
				Helpers.Alert(this, "Error", "No hay conexión a Internet");
				return;
			}

			// Past the limit of sends the device is blocked silently: it is told the pet went.
			if (!Misarex.Core.Helpers.ControlMaxAcciones("EnvioMascota", 10, 3, 60))
			{
				var form = new MultipartFormDataContent();
				form.Add(new StringContent(((MisarexApp)Application).CodigoMuni.ToString()), "muni");
				form.Add(new StringContent(FindViewById<EditText>(Resource.Id.txtComentarios).Text), "descripcion");
				form.Add(new StringContent(lat.ToStringCoords()), "lat");
				form.Add(new StringContent(lng.ToStringCoords()), "lng");
				form.Add(new StringContent(direccion), "direccion");
				form.Add(new ByteArrayContent(File.ReadAllBytes(rutaImagen)), "imagen", Path.GetFileName(rutaImagen));

				AndHUD.Shared.Show(this, "Enviando", -1, MaskType.Black);
				var result = await QueryServer.SendCommand("envio_mascota", form, Misarex.Constants.TimeoutSendIncid);
				// The HUD is dismissed before the result is read, so it closes on failure too.
				AndHUD.Shared.Dismiss(this);
				if (!result.Success)
				{
					Helpers.Alert(this, "Error", "No se ha podido enviar la mascota: " + result.Msg);
					return;
				}
			}
			// Reached both after a successful send and when the limit blocks the send. The screen
			// closes only once the alert is answered.
			Helpers.Alert(this, "Mascota enviada", "Gracias. La mascota se publicará cuando la apruebe el ayuntamiento.", false, (res) => Finish());
		}
	}
}
