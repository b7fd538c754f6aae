/*
 * Shows the incidents menu: register a profile, list incidents, or start a new incident from a
 * photo. The photo button first checks, in order, for a complete incident profile, internet access
 * and active GPS. It then collects whichever camera, fine-location and image-reading permissions
 * are still missing. With none missing it opens the photo-or-camera chooser; otherwise the
 * permission result opens it. The chosen image comes back through OnActivityResult, which passes
 * its file path to IncidenciaRellenar, and an incomplete profile sends the user to registration as
 * soon as the screen is created.
 */
using System.Collections.Generic;
using System.Linq;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Widget;

using AndroidX.Core.App;
using AndroidX.Core.Content;
using Misarex.BL;
using Misarex.BL.Managers;
using Misarex.Core;
using Misarex.Droid.AL;
using Java.Util;

namespace Misarex.Droid.Screens
{
	[Activity(Label = "IncidenciasScreen", Theme = "@android:style/Theme.NoTitleBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class IncidenciasScreen : BaseScreen
	{
		protected int ayuntamientoID = -1;

        /// <summary>
        /// Tags the permission request from the photo button so OnRequestPermissionsResult can
        /// ignore results for any other request.
        /// </summary>
        const int requestPermissionCode = 111;
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			

			SetContentView(Resource.Layout.IncidenciasScreen);

            // seleccionamos el color de la categoria
            var btnIncidenciasRegistro = FindViewById<Button>(Resource.Id.IncidentBtnRegistro);
            var btnIncidenciasListado = FindViewById<Button>(Resource.Id.IncidentBtnListado);
            var BtnBack = FindViewById<Button>(Resource.Id.incidenciasbtnVolver);

            // The incidents category supplies both the header color and the back button label.
            // With no color set, the layout's own colors stay.
            Misarex.BL.CategoriaInfo categoryInfo = Misarex.BL.Managers.CategoriasManager.GetCategoriaInfo("es", Misarex.Constants.IdCatIncidencias, ((MisarexApp)Application).CodigoMuni);
            if (!string.IsNullOrEmpty(categoryInfo.Color))
            {
                Android.Graphics.Color colorCategoria = Android.Graphics.Color.ParseColor("#" + categoryInfo.Color);

                FindViewById(Resource.Id.incidenciastopbar).SetBackgroundColor(colorCategoria);
                btnIncidenciasRegistro.SetBackgroundColor(colorCategoria);
                btnIncidenciasListado.SetBackgroundColor(colorCategoria);
            }


            // Cabecera
            BtnBack.Text = categoryInfo.Nombre;
			BtnBack.Click += (sender, e) =>
				 {
					OnBackPressed();
				};

			Typefaces.Set(BtnBack, TF.BebasNeue);
			ConfigCabecera(LocalClassName);


            var buttonIncidencPhoto= FindViewById<ImageButton>(Resource.Id.IncidencmakePhotoId);

            buttonIncidencPhoto.Click += (sender, e) =>
            {
            
                
                // Each check below stops at the first failure, so permissions are only requested
                // once profile, connection and GPS are all in place.
                if (!Misarex.Core.Helpers.PerfilIncidCompleto())
                {
                    Intent intentRegistro = new Intent(this, typeof(IncidenciasRegistro));
                    StartActivity(intentRegistro);
                    return;
                }
                else if (!Helpers.HayInternet(this))
                {
                    Helpers.Alert(this, "Error", "No hay conexión a Internet", false, (res) =>
                    {
                    });
                    return;
                }
                else if (!Helpers.IsGPSActive(this))
                {
                    // Answering Sí opens the system location settings. The photo flow does not
                    // resume afterwards, so the user has to tap the button again.
                    Helpers.Alert(this, "Activar GPS", "El GPS no está activado.\nPara esta función se necesita señal GPS.\n\n¿Desea activarlo?", true, "Sí", "No", (res) =>
                    {
                        if (res == Result.Ok)
                        {
                            var intent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);
                            StartActivity(intent);
                        }

                    });

                    return;
                }
               
                
                // Only permissions not yet granted are listed, so an empty list means the chooser
                // can open at once.
                List<string> listaPermisos = new List<string>();

                if (ContextCompat.CheckSelfPermission(this, Manifest.Permission.Camera) != Permission.Granted)
                {
                    listaPermisos.Add(Manifest.Permission.Camera);
                }

                if (ContextCompat.CheckSelfPermission(this, Manifest.Permission.AccessFineLocation) != Permission.Granted)
                {
                    listaPermisos.Add(Manifest.Permission.AccessFineLocation);
                }

                // Android 13 (Tiramisu) and later need the media-images permission, while older
                // versions need external storage read instead.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu)
                {
                    if (ContextCompat.CheckSelfPermission(this, "android.permission.READ_MEDIA_IMAGES") != Permission.Granted)
                    {
                        listaPermisos.Add("android.permission.READ_MEDIA_IMAGES");
                    }

                }
                else
                {
                    if (ContextCompat.CheckSelfPermission(this, Manifest.Permission.ReadExternalStorage) != Permission.Granted)
                    {
                        listaPermisos.Add(Manifest.Permission.ReadExternalStorage);
                    }
                }
                
                // permisos de camara y leer el almacenamiento

                // Habilitar los permisos necesarios
                if (listaPermisos.Count == 0)
                {
                    Helpers.SelectPhotoOrCamera(this, "Incidencias Misarex");
                }
                else
                {
                    // Se piden los permisos que se necesitan
                    ActivityCompat.RequestPermissions(this, listaPermisos.ToArray(), requestPermissionCode);
                }
            };

            // The list button opens the incident list; with an incomplete profile, registration instead.
            btnIncidenciasListado.Click += (sender, e) =>
            {
                
                if (!Misarex.Core.Helpers.PerfilIncidCompleto())
                {
                    Intent intentRegistro = new Intent(this, typeof(IncidenciasRegistro));
                    StartActivity(intentRegistro);
                    return;
                }

                Intent intentListado = new Intent(this, typeof(IncidenciasListado));
                StartActivity(intentListado);
            };

            // Registration stays reachable whatever the profile state, unlike the photo and list
            // buttons.
            btnIncidenciasRegistro.Click += (sender, e) =>
            {

                Intent intentRegistro = new Intent(this, typeof(IncidenciasRegistro));
                StartActivity(intentRegistro);
            };

            // This runs after every handler is attached, so when the user comes back from
            // registration a working menu is left behind it.
            if (!Core.Helpers.PerfilIncidCompleto())
            {
                Intent intentRegistro = new Intent(this, typeof(IncidenciasRegistro));
                StartActivity(intentRegistro);
                return;
            }
        }

        // respuesta a la petición de permisos
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            if (requestCode == requestPermissionCode)
            {
                // Every requested permission has to be granted. An empty result array, which can
                // occur when the request is interrupted, counts as denied.
                if (grantResults.Length > 0 && grantResults.All(x => x == Permission.Granted))
                {
                    // Opens the same chooser the photo button opens directly, reached here once
                    // everything asked for has been granted.
                    Helpers.SelectPhotoOrCamera(this, "Incidencias Misarex");
                }
                else
                {
                    Helpers.Alert(this, "Permisos denegados", "No se pueden crear incidencias sin los permisos necesarios.", false, null);
                }
            }
        }

        /// <summary>
        /// Only successful results are handled, so a cancelled camera or gallery pick leaves the
        /// menu as it is.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);

			// resultCode good
			if (resultCode == Result.Ok)
			{
				// picked from camera
				if (requestCode == ImageData.REQUEST_CAMERA)
				{
					// The camera wrote its photo to ImageData._file. A scan request is broadcast
					// for the file's content URI, from the provider registered under the package
					// name plus ".provider", so the gallery indexes the new photo before its path
					// is handed on.
					Intent mediaScanIntent = new Intent(Intent.ActionMediaScannerScanFile);
                    global::Android.Net.Uri contentUri = FileProvider.GetUriForFile(this, this.ApplicationContext.PackageName + ".provider",ImageData._file);
                    mediaScanIntent.SetData(contentUri);
					SendBroadcast(mediaScanIntent);
					Intent intentRellenar = new Intent(this, typeof(IncidenciaRellenar));

					string filePath = ImageData._file.Path;

					intentRellenar.PutExtra("RutaImagen", filePath);
                    StartActivity(intentRellenar);
				}
				// picked from gallery
				else if (requestCode == ImageData.SELECT_FILE)
				{
					Intent intentRellenar = new Intent(this, typeof(IncidenciaRellenar));
					// A gallery pick arrives as a URI in data.Data rather than as a known file, so
					// the path is resolved from that URI before being passed on as RutaImagen, as
					// in the camera branch.
					string filePath = Helpers.GetPathToImage(this,data.Data);
					intentRellenar.PutExtra("RutaImagen", filePath);
					StartActivity(intentRellenar);
				}
			}
		}
	}
}
