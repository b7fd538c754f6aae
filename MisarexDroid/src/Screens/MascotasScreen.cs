/*
 * Drives the lost-pets screen of a municipality. It paints the header with the category name and
 * colour, offers a one-time opt-in to pet notifications, shows an unread badge, and lets the user
 * open the list of reported pets or photograph a new one. The photo path runs from the camera
 * button through Internet and GPS checks to HandleCameraPermissions, which either calls OpenCamera
 * at once or requests the missing permissions; OnRequestPermissionsResult and
 * HandleDeniedPermissions then decide whether OpenCamera still runs. OpenCamera stores the target
 * in _file, and OnActivityResult later reads that same _file to pass its path to MascotasRellenar.
 * MunicipioID, read from the launching intent, keys the list query, the notification preference
 * and the opt-in flag.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Android.Content;
using Android.Runtime;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Java.IO;
using Android.Net;
using Android.Graphics;

using Misarex.BL.Managers;
using Misarex.Core;
using Misarex.BL;
using System;
using System.Collections.Generic;
using System.Linq;

using static Misarex.Droid.AL.ImageData;
using Android.Views;

namespace Misarex.Droid.Screens
{
    /// <summary>
    /// Portrait-only activity without a title bar; it implements the compat permission callback so
    /// the answers to RequestPermissions come back to OnRequestPermissionsResult below.
    /// </summary>
    [Activity(Label = "MascotasScreen", Theme = "@android:style/Theme.NoTitleBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class MascotasScreen : BaseScreen, ActivityCompat.IOnRequestPermissionsResultCallback
    {
        /// <summary>
        /// Stays -1 when the launching intent carries no "MunicipioID" extra, and that -1 is then
        /// used as is in queries and parameter keys.
        /// </summary>
        protected int MunicipioID = -1;
        /// <summary>
        /// Language code passed to CategoriasManager both for the header in OnCreate and for the
        /// badge in OnResume.
        /// </summary>
        protected const string lng = "es";

        // Códigos de solicitud de permisos
        private const int REQUEST_PERMISSION_CODE = 100;
        /// <summary>
        /// Permission names given as raw strings; both are added to the request only on Tiramisu
        /// (API 33) and later, see HandleCameraPermissions.
        /// </summary>
        private const string PERMISSION_POST_NOTIFICATIONS = "android.permission.POST_NOTIFICATIONS";
        private const string PERMISSION_READ_MEDIA_IMAGES = "android.permission.READ_MEDIA_IMAGES";
        /// <summary>
        /// Builds the screen once: the layout must be set before any FindViewById, and the opt-in
        /// dialog at the end appears only while the municipality's flag is still empty.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Set our view from the layout resource
            SetContentView(Resource.Layout.MascotasScreen);

            // Pet category info for the app's current municipality code; its Nombre titles the
            // button and its Color, when not empty, tints the content area.
            var catInfo = CategoriasManager.GetCategoriaInfo(lng, (int)TipoCategoria.Mascotas, ((MisarexApp)Application).CodigoMuni);
            if (!string.IsNullOrEmpty(catInfo.Color))
            {
                var llayContent = FindViewById(Resource.Id.llayContent);
                // Color holds hex digits without the hash, so for "1A2B3C" ParseColor receives
                // "#1A2B3C".
                llayContent.SetBackgroundColor(Color.ParseColor("#" + catInfo.Color));
            }
            MunicipioID = Intent.GetIntExtra("MunicipioID", -1);

            var btnTitulo = FindViewById<Button>(Resource.Id.botTitulo);
            btnTitulo.Text = catInfo.Nombre;
            // The title button doubles as the back control.
            btnTitulo.Click += delegate
            {
                OnBackPressed();
            };
            Typefaces.Set(btnTitulo, TF.BebasNeue);

            // Rellena el head con la info del municipio.
            ConfigCabecera(LocalClassName);

            // Handles taking a picture button click
            FindViewById<ImageButton>(Resource.Id.imgBotCamara).Click += (sender, e) =>
            {
                // Checks run in order: Internet, then GPS, then permissions; each failing check
                // returns so the camera does not open.
                if (!Helpers.HayInternet(this))
                {
                    Helpers.Alert(this, "Error", "No hay conexión a Internet");
                    return;
                }

                if (!Helpers.IsGPSActive(this))
                {
                    // When GPS is off, the dialog only offers to open the system location settings
                    // and the handler returns either way, so the user has to press the camera
                    // button again after enabling it.
                    Helpers.Alert(this, "Activar GPS", "El GPS no está activado.\nPara esta función se necesita señal GPS.\n\n¿Desea activarlo?", true, "Sí", "No",
                                                        (res) =>
                                                        {
                                                            if (res == Result.Ok)
                                                            {
                                                                var intentGPS = new Intent(global::Android.Provider.Settings.ActionLocationSourceSettings);
                                                                StartActivity(intentGPS);
                                                            }
                                                        });
                    return;
                }
                // Verificar permisos antes de abrir la cámara
                HandleCameraPermissions();
            };
            FindViewById<Button>(Resource.Id.butLista).Click += (sender, e) =>
            {
                // The list opens only when at least one entry exists for this municipality and the
                // pets type; with none, the user gets a message instead of an empty list.
                if (InfoManager.GetInfosPorMuniTipoInfo(MunicipioID, (sbyte)TipoCategoria.Mascotas).OrderByDescending(x => x.Fecha).ToList().Count == 0)
                {
                    Helpers.Alert(this, "", "¡Genial!\n\nEn este momento no hay mascotas perdidas en su municipio.");
                    return;
                }

                var intent = new Intent(this, typeof(MascotasListado));
                // The list screen receives the same municipality id this screen was opened with.
                intent.PutExtra("MunicipioID", MunicipioID);
                StartActivity(intent);
            };
            FindViewById<Button>(Resource.Id.butFunciona).Click += (sender, e) =>
            {
                Helpers.Alert(this, "¿Como funciona?", "El apartado de Mascotas Perdidas funciona de la siguiente forma:\n\n" +
                    "Si ve una mascota perdida, hágale una foto y así podrá ayudar a su dueño a localizarla rápidamente.\n\n" +
                    "Si ha perdido una mascota y desea recibir notificaciones de mascotas vistas, actíve las notificaciones de mascotas en ajustes de su municipio." +
                    "\n\nPara consultar el listado de mascotas vistas, pulse el botón \"Listado de Mascotas\" y con un poco de suerte su mascota aparecerá en el listado pudiendo obtener su localización en el momento en que se envió." +
                    "\n\nAviso: Los envíos de mascotas al resto de usuarios se realizan tras la aprobación de los administradores del municipio. Cualquier información no relacionada con el propósito de este apartado será eliminada y el dispositivo será bloqueado de forma silenciosa para futuros envíos.");
            };
            // The key is per municipality, e.g. MunicipioID 12 gives "AvMascotas12"; an empty
            // value means the question has not been answered yet.
            var avMascotas = ParametrosManager.GetParametroValue("AvMascotas" + MunicipioID, "");
            if (avMascotas == "")
            {
                Helpers.Alert(this, "Avisos de Mascotas", "¿Desea recibir avisos de mascotas localizadas en su municipio?\n\nPuede activar y desactivar este tipo de avisos en Ajustes de avisos de su municipio.", true, "Sí", "No",
                    (res) =>
                    {
                        if (res == Result.Ok)
                        {
                            var prefNotif = Helpers.GetPrefNotif(this, MunicipioID);
                            // On "Sí" the "-9" value is added to this municipality's stored
                            // notification preference string, which is saved before registering
                            // again.
                            var prefNotifNueva = Misarex.Core.Helpers.AddPrefNotifValue("-9", prefNotif);
                            Helpers.SavePrefNotif(MunicipioID, prefNotifNueva);
                            // Registration runs on a separate thread so the dialog callback does
                            // not wait for it; the log line records the preference before and
                            // after.
                            new System.Threading.Thread(() => Helpers.RegisterCGM(this)).Start();
                            AppLogManager.AddLog("pref_notif_" + MunicipioID + ":" + prefNotif + " to " + prefNotifNueva);
                        }
                        // The flag is set after either answer, so the question is asked once per
                        // municipality for as long as the parameter keeps its value.
                        ParametrosManager.UpdateParametro("AvMascotas" + MunicipioID, "1");
                    }
                );
            }
        }

        /// <summary>
        /// Refreshes the unread badge every time the screen returns to the foreground, e.g. after
        /// coming back from the list.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            var tvNewMascotas = FindViewById<TextView>(Resource.Id.tvNew);
            var cat = CategoriasManager.GetCategoriaInfo(lng, (int)TipoCategoria.Mascotas, ((MisarexApp)Application).CodigoMuni);
            // A null category or a zero count hides the badge; Invisible keeps its space in the
            // layout so nothing shifts.
            if (cat != null && cat.UnreadCount > 0)
            {
                tvNewMascotas.SetText(cat.UnreadCount.ToString(), TextView.BufferType.Normal);
                tvNewMascotas.Visibility = ViewStates.Visible;
            }
            else
            {
                tvNewMascotas.Visibility = ViewStates.Invisible;
            }
        }

        // Processes the picture dialog
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Cancelled or failed results do nothing.
            if (resultCode == Result.Ok)
            {
                // REQUEST_CAMERA results rely on _file, set by OpenCamera before the capture
                // started; the camera app has written the photo there.
                if (requestCode == REQUEST_CAMERA)
                {
                    // El usuario ha tomado una foto.
                    Intent mediaScanIntent = new Intent(Intent.ActionMediaScannerScanFile);
                    // The scan request points at the same FileProvider URI given to the camera, so
                    // the picture is offered to the media scanner before the form screen opens.
                    var contentUri = FileProvider.GetUriForFile(this, ApplicationContext.PackageName + ".provider", _file);
                    mediaScanIntent.SetData(contentUri);
                    this.SendBroadcast(mediaScanIntent);

                    var newIntent = new Intent(this, typeof(MascotasRellenar));
                    var currentPicturePath = _file.Path;
                    // MascotasRellenar receives the file path, not a URI.
                    newIntent.PutExtra("RutaImagen", currentPicturePath);
                    
                    StartActivity(newIntent);
                }
                else if (requestCode == SELECT_FILE)
                {
                    var intent = new Intent(this, typeof(MascotasRellenar));
                    // For SELECT_FILE the content URI in data.Data is turned into a path by
                    // Helpers.GetPathToImage, so both branches hand the same kind of value to
                    // MascotasRellenar.
                    var currentPicturePath = Helpers.GetPathToImage(this, data.Data);
                    intent.PutExtra("RutaImagen", currentPicturePath);
                    StartActivity(intent);
                }
            }
        }

        /// <summary>
        /// Collects only the permissions not yet granted, so a press after everything is granted
        /// goes straight to OpenCamera.
        /// </summary>
        private void HandleCameraPermissions()
        {
            // Lista de permisos que necesitamos
            List<string> requiredPermissions = new List<string>();
            
            // Permiso de cámara - siempre requerido
            if (ContextCompat.CheckSelfPermission(this, global::Android.Manifest.Permission.Camera) != Permission.Granted)
            {
                requiredPermissions.Add(global::Android.Manifest.Permission.Camera);
            }
            // Fine location is requested together with the camera, matching the GPS check done
            // before this call.
            if (ContextCompat.CheckSelfPermission(this, global::Android.Manifest.Permission.AccessFineLocation) != Permission.Granted)
            {
                requiredPermissions.Add(global::Android.Manifest.Permission.AccessFineLocation);
            }
            // The notification permission exists only from Tiramisu (API 33), so older versions
            // skip it.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu && ContextCompat.CheckSelfPermission(this, PERMISSION_POST_NOTIFICATIONS) != Permission.Granted)
            {
                requiredPermissions.Add(PERMISSION_POST_NOTIFICATIONS);
            }
            // Image reading uses READ_MEDIA_IMAGES from Tiramisu on and READ_EXTERNAL_STORAGE up
            // to SV2 (API 32); the two branches cover every version without overlap.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu)
            {
                if (ContextCompat.CheckSelfPermission(this, PERMISSION_READ_MEDIA_IMAGES) != Permission.Granted)
                {
                    requiredPermissions.Add(PERMISSION_READ_MEDIA_IMAGES);
                }
            }
            else if (Build.VERSION.SdkInt <= BuildVersionCodes.SV2 && ContextCompat.CheckSelfPermission(this, global::Android.Manifest.Permission.ReadExternalStorage) != Permission.Granted)
            {
                requiredPermissions.Add(global::Android.Manifest.Permission.ReadExternalStorage);
            }

            if (requiredPermissions.Count == 0)
            {
                // Todos los permisos están concedidos, abrir cámara
                OpenCamera();
            }
            else
            {
                // Verificar si debemos mostrar la explicación de por qué necesitamos los permisos
                bool shouldShowRationale = false;
                // One permission needing a rationale is enough to show the explanation first for
                // the whole batch.
                foreach (var permission in requiredPermissions)
                {
                    if (ActivityCompat.ShouldShowRequestPermissionRationale(this, permission))
                    {
                        shouldShowRationale = true;
                        break;
                    }
                }

                if (shouldShowRationale)
                {
                    // The request is deferred into the dialog callback, so choosing Cancel leaves
                    // every permission unrequested and the camera closed.
                    ShowPermissionExplanation(() =>
                    {
                        ActivityCompat.RequestPermissions(this, requiredPermissions.ToArray(), REQUEST_PERMISSION_CODE);
                    });
                }
                else
                {
                    // Solicitar permisos
                    ActivityCompat.RequestPermissions(this, requiredPermissions.ToArray(), REQUEST_PERMISSION_CODE);
                }
            }
        }

        /// <summary>
        /// Only answers to REQUEST_PERMISSION_CODE are handled; each permission is sorted by the
        /// grant result at the same index, and any exception is logged instead of rethrown.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            try
            {
                if (requestCode == REQUEST_PERMISSION_CODE)
                {
                    List<string> deniedPermissions = new List<string>();
                    List<string> grantedPermissions = new List<string>();

                    // Verificar qué permisos fueron concedidos y cuáles denegados
                    for (int i = 0; i < permissions.Length; i++)
                    {
                        if (grantResults[i] != Permission.Granted)
                        {
                            deniedPermissions.Add(permissions[i]);
                        }
                        else
                        {
                            grantedPermissions.Add(permissions[i]);
                        }
                    }

                    // If both arrays come back empty, nothing counts as denied and OpenCamera is
                    // called.
                    if (deniedPermissions.Count == 0)
                    {
                        // Todos los permisos concedidos, abrir cámara
                        OpenCamera();
                    }
                    else
                    {
                        // Gestionar los permisos denegados
                        HandleDeniedPermissions(deniedPermissions);
                    }
                }
            }
            catch(Exception ex)
            {
                AppLogManager.AddLog($"ORPR Ex {ex.Message}\n{ex.StackTrace}");

            }
        }
        
        /// <summary>
        /// Only the camera permission decides the outcome: a camera denial points the user to app
        /// settings, while other denials, e.g. location or media, still let the camera open.
        /// </summary>
        private void HandleDeniedPermissions(List<string> deniedPermissions)
        {
            // Verificar si el permiso de cámara fue denegado
            bool cameraPermissionDenied = deniedPermissions
                .Where(p => p == global::Android.Manifest.Permission.Camera)
                .Any();

            // No new request is made here; the alert offers the app details settings page, built
            // from this package name, where the permission can be changed by hand.
            if (cameraPermissionDenied)
            {
                // El permiso de cámara fue denegado
                Helpers.Alert(this, "Permiso de cámara requerido", 
                    "Para tomar fotos de mascotas, necesitas conceder el permiso de cámara en la configuración de la aplicación.",
                    true, // showButtons
                    "Ir a Configuración", // okCaption
                    "Cancelar", // cancelCaption
                    (res) =>
                    {
                        if (res == Result.Ok)
                        {
                            // Llevar al usuario a la configuración de la aplicación
                            try
                            {
                                Intent intent = new Intent(Android.Provider.Settings.ActionApplicationDetailsSettings);
                                Android.Net.Uri uri = Android.Net.Uri.FromParts("package", PackageName, null);
                                intent.SetData(uri);
                                StartActivity(intent);
                            }
                            catch (Exception)
                            {
                                // If starting the settings page throws, a short toast is shown
                                // instead.
                                Toast.MakeText(this, "No se pudo abrir la configuración", ToastLength.Short).Show();
                            }
                        }
                    });
            }
            else
            {
                // Verificar si al menos el permiso de cámara fue concedido para poder abrir la cámara
                bool hasCameraPermission = ContextCompat.CheckSelfPermission(this, global::Android.Manifest.Permission.Camera) == Permission.Granted;
                
                // The camera permission is checked again because it may have been granted earlier
                // and so not appear in this request's results.
                if (hasCameraPermission)
                {
                    // Si tiene permiso de cámara pero no de almacenamiento, abrir cámara
                    OpenCamera();
                }
                else
                {
                    Toast.MakeText(this, "Se necesita el permiso de cámara para continuar", ToastLength.Long).Show();
                }
            }
        }

        /// <summary>
        /// Shows why permissions are needed and runs onContinue only on Continue; if the alert
        /// itself throws, onContinue runs at once so the request still happens.
        /// </summary>
        private void ShowPermissionExplanation(Action onContinue)
        {
            try
            {
                Helpers.Alert(this, "Permisos necesarios", 
                    "Esta aplicación necesita acceso a la cámara para tomar fotos de mascotas perdidas. También puede solicitar otros permisos para usar fotos ya existentes en tu dispositivo.",
                    true, // showButtons
                    "Continuar", // okCaption
                    "Cancelar", // cancelCaption
                    (res) =>
                    {
                        if (res == Result.Ok)
                        {
                            // Solicitar permisos después de mostrar la explicación
                            onContinue?.Invoke();
                        }
                    });
            }
            catch (Exception)
            {
                // Si hay error con el diálogo, continuar directamente
                onContinue?.Invoke();
            }
        }

        /// <summary>
        /// Prepares a uniquely named JPEG file and starts the camera app writing to it; _dir and
        /// _file are set here and _file is read again in OnActivityResult.
        /// </summary>
        private void OpenCamera()
        {
            try
            {
                // Verificar si el dispositivo tiene cámara
                if (!PackageManager.HasSystemFeature(PackageManager.FeatureCamera) && 
                    !PackageManager.HasSystemFeature(PackageManager.FeatureCameraAny))
                {
                    Toast.MakeText(this, "Este dispositivo no tiene cámara", ToastLength.Short).Show();
                    return;
                }

                // Create the Intent for Image Capture.
                Intent intent;
                Android.Net.Uri outputFileUri;
                
                // From Q (API 29) the app-specific pictures folder is used, and a null or empty
                // path stops here; earlier versions use the shared public Pictures folder. Both
                // get a "Mascotas perdidas" subfolder.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Q)
                {
                    // Para Android 10 (API 29) y superior, usar el directorio de archivos externos de la app
                    var externalFilesDir = GetExternalFilesDir(global::Android.OS.Environment.DirectoryPictures)?.AbsolutePath;
                    if (string.IsNullOrEmpty(externalFilesDir))
                    {
                        Toast.MakeText(this, "No se puede acceder al almacenamiento", ToastLength.Short).Show();
                        return;
                    }
                    _dir = new Java.IO.File(externalFilesDir, "Mascotas perdidas");
                }
                else
                {
                    _dir = new Java.IO.File(global::Android.OS.Environment.GetExternalStoragePublicDirectory(
                            global::Android.OS.Environment.DirectoryPictures), "Mascotas perdidas");
                }
                
                // The folder is created on first use.
                if (!_dir.Exists()) 
                {
                    _dir.Mkdirs();
                }

                intent = new Intent(global::Android.Provider.MediaStore.ActionImageCapture);
                // A new GUID per shot keeps earlier photos from being overwritten, giving names
                // like mascota_<guid>.jpg.
                _file = new Java.IO.File(_dir, String.Format("mascota_{0}.jpg", Guid.NewGuid()));
                
                // Up to KitkatWatch (API 20) a plain file URI is passed; later versions use a
                // content URI from the FileProvider whose authority is the package name plus
                // ".provider", the same one used in OnActivityResult.
                if (Build.VERSION.SdkInt <= BuildVersionCodes.KitkatWatch)
                {
                    outputFileUri = Android.Net.Uri.FromFile(_file);
                }
                else
                {
                    outputFileUri = FileProvider.GetUriForFile(this, ApplicationContext.PackageName + ".provider", _file);
                }
                
                intent.PutExtra(global::Android.Provider.MediaStore.ExtraOutput, outputFileUri);
                // Write permission on that URI is granted to the camera app so it can save the
                // picture into the app's file.
                intent.AddFlags(ActivityFlags.GrantWriteUriPermission);

                // The result comes back to OnActivityResult under REQUEST_CAMERA.
                StartActivityForResult(intent, REQUEST_CAMERA);
            }
            catch (Exception ex)
            {
                // Any failure while preparing the file or starting the intent shows a toast and
                // logs the message and stack trace.
                Toast.MakeText(this, "Error al abrir la cámara", ToastLength.Short).Show();
                AppLogManager.AddLog($"OpenCamera Ex {ex.Message}\n{ex.StackTrace}");
            }
        }
    }
}
