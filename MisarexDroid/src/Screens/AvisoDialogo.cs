/*
 * Shows an incoming notification as a dialog-styled screen that turns the display on and lifts the
 * keyguard while it is visible. OnCreate reads the notification extras, picks a heading for the
 * notification type and fills the header, municipality and text views. It also uses the ringer
 * mode to decide whether to play a sound or vibrate. OnResume acts on those flags, OnStop restores
 * the keyguard and OnDestroy releases the sound player. The view button stores the municipality in
 * the application, opens the screen for the notification's item or the start screen, and then
 * closes the dialog.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Widget;
using Android.Views;
using Android.Media;
using Android.Content;
using Misarex.Core;

namespace Misarex.Droid.Screens
{
    [Activity(Label = "Aviso Misarex.es", Theme = "@android:style/Theme.Dialog", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AvisoDialogo: Activity
    {
        /// <summary>
        /// Set by the first OnResume that plays the sound, so coming back to the dialog does not
        /// play it a second time; vibration has no such guard.
        /// </summary>
        bool soundPlayed = false;
        /// <summary>
        /// Set in OnCreate only in normal ringer mode.
        /// </summary>
        bool sonido = false;
        /// <summary>
        /// Set in OnCreate only in vibrate ringer mode; silent mode leaves both flags false.
        /// </summary>
        bool vibrate = false;

        /// <summary>
        /// Whether the display was already on when the dialog was created.
        /// </summary>
        private bool screenOn;
        /// <summary>
        /// Created in OnResume only when sound is due, so it stays null in vibrate or silent mode;
        /// OnDestroy releases it behind a null check.
        /// </summary>
        private MediaPlayer mp;

        /// <summary>
        /// Disabled in OnCreate and re-enabled in OnStop, so the keyguard stays down only while the
        /// dialog is started and visible.
        /// </summary>
        private Android.App.KeyguardManager.KeyguardLock mylock;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            PowerManager pw = (PowerManager)GetSystemService(Context.PowerService);
            screenOn = pw.IsScreenOn;

            // Asks the window to switch the display on when it is shown, so the notice can be seen
            // even if the device was asleep.
            Window.AddFlags(WindowManagerFlags.TurnScreenOn);

            Android.App.KeyguardManager keyguardManager = (Android.App.KeyguardManager)GetSystemService(Context.KeyguardService);
            // Dismisses the keyguard for this dialog; OnStop must call ReenableKeyguard on this
            // same lock object to restore it.
            mylock = keyguardManager.NewKeyguardLock("abc");
            mylock.DisableKeyguard();

            SetContentView(Resource.Layout.AvisoDialogo);            

            //verificar la frecuencia de aviso
            AudioManager am = (AudioManager)GetSystemService(Context.AudioService);
            // In silent mode neither flag is set, so OnResume then neither plays a sound nor
            // vibrates.
            switch (am.RingerMode)
            {
                case RingerMode.Vibrate:
                    vibrate = true;                    
                    break;
                case RingerMode.Normal:
                    sonido = true;
                    break;
                case RingerMode.Silent:
                    break;
            }

            //Parámetros
            var tit = Intent.GetStringExtra("titulo");
            // The type defaults to 1 when the extra is absent; the ID extras default to 0, which
            // the view button treats as not given.
            var tipoNotif = Intent.GetIntExtra("tipoNotif", 1);
            var infoID = Intent.GetIntExtra("infoID", 0);
            // ID of the associated item whose title types 5 to 7 show in the municipality line.
            var asocID = Intent.GetIntExtra("infoAsocID", 0);
            var muniID = Intent.GetIntExtra("muniID", 0);
            var muni = Intent.GetStringExtra("municipio");
            var titMsg = Intent.GetStringExtra("tit_msg");
            var catID = Intent.GetIntExtra("catID", 0);
            var textoMsg = Intent.GetStringExtra("msg");


            if (!string.IsNullOrEmpty(tit))
                Title = tit;

            TextView cabecera_msg = FindViewById<TextView>(Resource.Id.tv_cabecera_msg);
            TextView tit_municipio = FindViewById<TextView>(Resource.Id.tv_tit_municipio);
            TextView tit_bando = FindViewById<TextView>(Resource.Id.tv_cabecera_bando);

            // The municipality name is the default; types 4 to 7 below overwrite or hide it.
            tit_municipio.Text = muni;

            // This text is kept only for types outside 1 to 12, which also hide the message
            // header.
            var titBando = "Nuevo mensaje";
            switch (tipoNotif)
            {
                // Most types follow the same rule: the message title goes into the header view, or
                // that view is hidden when the title is null or empty.
                case 1:
                    titBando = "Bando General";
                    if (string.IsNullOrEmpty(titMsg))
                    {
                        cabecera_msg.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        cabecera_msg.Text = titMsg;
                    }
                    break;
                case 2:
                    titBando = "Aviso Policía";
                    if (string.IsNullOrEmpty(titMsg))
                    {
                        cabecera_msg.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        cabecera_msg.Text = titMsg;
                    }
                    break;
                case 3:
                    titBando = "Defunción";
                    if (string.IsNullOrEmpty(titMsg))
                    {
                        cabecera_msg.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        cabecera_msg.Text = titMsg;
                    }
                    break;
                case 4:
                    // News puts the message title in the municipality line instead, and always
                    // hides the header view.
                    titBando = "Noticias de " + muni;
                    tit_municipio.Text = titMsg;

                    cabecera_msg.Visibility = ViewStates.Gone;
                    break;
                case 5:
                    titBando = "Evento de Agenda " + muni;
                    // Types 5, 6 and 7 look up the associated item by asocID and show its title in
                    // place of the municipality; if no such item is found, that line is hidden.
                    Misarex.BL.Info info_evento = Misarex.BL.Managers.InfoManager.GetInfo(asocID);
                    if (info_evento != null)
                        tit_municipio.Text = info_evento.Titulo;
                    else
                        tit_municipio.Visibility = ViewStates.Gone;

                    if (string.IsNullOrEmpty(titMsg))
                    {
                        cabecera_msg.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        cabecera_msg.Text = titMsg;
                    }
                    break;
                case 6:
                    titBando = "Bando de Asociación de " + muni;
                    Misarex.BL.Info info_asociacion = Misarex.BL.Managers.InfoManager.GetInfo(asocID);
                    if (info_asociacion != null)
                        tit_municipio.Text = info_asociacion.Titulo;
                    else
                        tit_municipio.Visibility = ViewStates.Gone;

                    if (string.IsNullOrEmpty(titMsg))
                    {
                        cabecera_msg.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        cabecera_msg.Text = titMsg;
                    }
                    break;
                case 7:
                    titBando = "Oferta Comercio de " + muni;
                    Misarex.BL.Info info_comercio = Misarex.BL.Managers.InfoManager.GetInfo(asocID);
                    if (info_comercio != null)
                        tit_municipio.Text = info_comercio.Titulo;
                    else
                        tit_municipio.Visibility = ViewStates.Gone;

                    if (string.IsNullOrEmpty(titMsg))
                    {
                        cabecera_msg.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        cabecera_msg.Text = titMsg;
                    }
                    break;
                case 8:
                    titBando = "Farmacias de guardia";
                    if (string.IsNullOrEmpty(titMsg))
                    {
                        cabecera_msg.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        cabecera_msg.Text = titMsg;
                    }
                    break;
                case 9:
                    titBando = "Mascota localizada";
                    if (string.IsNullOrEmpty(titMsg))
                    {
                        cabecera_msg.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        cabecera_msg.Text = titMsg;
                    }
                    break;
                case 10:
                    titBando = "Alquiler";
                    if (string.IsNullOrEmpty(titMsg))
                    {
                        cabecera_msg.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        cabecera_msg.Text = titMsg;
                    }
                    break;

                case 11:
                    titBando = "Empleo";
                    if (string.IsNullOrEmpty(titMsg))
                    {
                        cabecera_msg.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        cabecera_msg.Text = titMsg;
                    }
                    break;

                case 12:
                    titBando = "Rutas";
                    if (string.IsNullOrEmpty(titMsg))
                    {
                        cabecera_msg.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        cabecera_msg.Text = titMsg;
                    }
                    break;
                // An unknown type keeps the generic heading and hides the header view whatever the
                // title.
                default:
                    cabecera_msg.Visibility = ViewStates.Gone;
                    break;
            }
            tit_bando.Text = titBando;

            TextView texto = FindViewById<TextView>(Resource.Id.tv_txt);
            texto.Text = textoMsg;

            Button btnCerrar = FindViewById<Button>(Resource.Id.bt_cerrar);
            // Closing goes through OnBackPressed, which keeps the default back behaviour and
            // finishes the dialog.
            btnCerrar.Click += delegate
            {
                this.OnBackPressed();
            };

            Button btnVisualizar = FindViewById<Button>(Resource.Id.bt_visualizar);
            btnVisualizar.Click += delegate
            {
                //Inicializar bando de la notificación                
                if (muniID > 0)
                {
                    // SetMuniValues is called only for a municipality that is found, so an unknown
                    // muniID leaves it uncalled.
                    Misarex.BL.Municipio municipio = Misarex.BL.Managers.MunicipiosManager.GetMunicipio(muniID, false);

                    if (municipio != null)
                    {
                        (Application as MisarexApp).SetMuniValues(municipio.ID, municipio.Poblacion, municipio.Provincia);
                    }
                }

                if (infoID > 0)
                {
                    // The item must be found locally; when it is not, or infoID is 0, the start
                    // screen opens instead.
                    Misarex.BL.Info info = Misarex.BL.Managers.InfoManager.GetInfo(infoID);

                    if (info != null)
                    {
                        //MisarexInfoDetail
                        Intent detail = null;
                        // Types 4, 5 and 9 to 12 have their own screens. Every other type,
                        // including unknown ones, opens MisarexInfoDetail.
                        if (tipoNotif == 5)
                        {
                            detail = new Intent(this, typeof(AgendaInfoDetail));
                        }
                        else if (tipoNotif == 4)
                        {
                            detail = new Intent(this, typeof(NoticiasInfoDetail));
                        }
                        else if (tipoNotif == 9)
                        {
                            detail = new Intent(this, typeof(MascotasListado));
                        }
                        else if (tipoNotif == 10)
                        {
                            detail = new Intent(this, typeof(ViviendaInfoDetail));
                        }
                        else if (tipoNotif == 11)
                        {
                            detail = new Intent(this, typeof(EmpleoInfoDetail));
                        }
                        else if (tipoNotif == 12)
                        {
                            detail = new Intent(this, typeof(RutasInfoDetail));
                        }
                        else
                        {
                            detail = new Intent(this, typeof(MisarexInfoDetail));
                        }

                        // returnToInicio makes the detail screen's back action open the start
                        // screen rather than return here; NoHistory keeps the detail screen out of
                        // the back stack once the user leaves it.
                        detail.PutExtra("MunicipioID", muniID);
                        detail.PutExtra("InfoID", infoID);
                        detail.PutExtra("returnToInicio", true);
                        detail.SetFlags(ActivityFlags.NoHistory);
                        StartActivity(detail);
                    }
                    else
                    {
                        //Si no está, vamos al inicio
                        Intent inicio = new Intent(this, typeof(InicioScreen));
                        // ClearTop brings an existing start screen forward and removes the screens
                        // above it, instead of stacking another copy.
                        inicio.SetFlags(ActivityFlags.ClearTop);
                        StartActivity(inicio);
                    }
                }
                else
                {
                    //Si no está, vamos al inicio
                    Intent inicio = new Intent(this, typeof(InicioScreen));
                    inicio.SetFlags(ActivityFlags.ClearTop);
                    StartActivity(inicio);
                }

               
                // Every path reaches Finish, so the dialog does not stay beneath the screen it
                // opened.
                Finish();
            };
        }

        /// <summary>
        /// The close button also routes here; the base behaviour finishes the dialog.
        /// </summary>
        public override void OnBackPressed()
        {
            base.OnBackPressed();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // The sound plays once per dialog instance; soundPlayed stops a later resume from
            // creating a second player.
            if (sonido && !soundPlayed)
            {
                // The player is kept in mp so that OnDestroy can release it.
                mp = MediaPlayer.Create(this, Resource.Raw.misarex);
                mp.Start();
                soundPlayed = true;
            }

            // In vibrate mode, the device vibrates for 500 ms on each resume.
            if (vibrate)
            {
                Vibrator vib = (Vibrator)GetSystemService(Context.VibratorService);
                // The vibrator service is used only if the system returns one.
                if (vib != null)
                    vib.Vibrate(500);
            }
        }       

        protected override void OnPause()
        {
            base.OnPause();           
        }

        protected override void OnStop()
        {
            // Restores the keyguard disabled in OnCreate as soon as the dialog is no longer
            // visible.
            mylock.ReenableKeyguard();
            base.OnStop();
        }

        protected override void OnDestroy()
        {
            // The sound's player is let go with the dialog.
            mp?.Release();
            base.OnDestroy();
        }
    }
}
