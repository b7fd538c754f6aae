/*
 * Displays one shop entry or shop event, found through the "InfoID" intent extra, and wires its
 * footer actions. OnCreate loads the item, colours header and footer with the commercial-guide
 * category, fills badge, title, dates, linkified text and image, then sets up sharing, event
 * subscription, calendar export and favourites. The item stays in info for later handlers, and
 * isFavorite tracks the favourite state while the screen is open. OnBackPressed returns to
 * InicioScreen instead of the previous screen when the caller asked for it.
 */
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Misarex.BL;
using Misarex.BL.Managers;
using Misarex.Core;
using Square.Picasso;

namespace Misarex.Droid.Screens
{
    [Activity(Label = "ComerciosEventoInfoScreen", Theme = "@android:style/Theme.NoTitleBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ComerciosEventoInfoScreen : BaseScreen
    {
        protected const string lng = "es";
        protected Android.Widget.ListView MenuListView;
        /// <summary>
        /// Menu labels for the share dialog; CompartirClicked maps the tapped index back to these
        /// strings, so a label changed here must be changed in its switch too.
        /// </summary>
        private string[] CompartirItems =
        {
            "Facebook",
            "Twitter",
            "Google Plus",
            "Whatsapp"
        };
        protected int InfoID;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.ComerciosEventoInfoScreenLayout);

            // The colour comes without a leading '#', so one is prepended: "1A2B3C" becomes
            // "#1A2B3C" for ParseColor; an empty colour leaves the layout's defaults.
            var categoria = CategoriasManager.GetCategoriaInfo(lng, Misarex.Constants.IdCatGuiaComercial, ((MisarexApp)Application).CodigoMuni);
            if (!string.IsNullOrEmpty(categoria.Color))
            {
                FindViewById(Resource.Id.Cabecera).SetBackgroundColor(Android.Graphics.Color.ParseColor("#" + categoria.Color));
                FindViewById(Resource.Id.Footer).SetBackgroundColor(Android.Graphics.Color.ParseColor("#" + categoria.Color));
            }

            InfoID = Intent.GetIntExtra("InfoID", -1);
            // Read before the item lookup so the early back navigation below already honours it.
            returnToInicio = Intent.GetBooleanExtra("returnToInicio", false);
            info = InfoManager.GetInfo(InfoID);
            // With no item there is nothing to show, so the screen leaves right away and returns
            // before any field of info is touched.
            if (info == null)
            {
                OnBackPressed();
                return;
            }
            var txtCategoria = FindViewById<Button>(Resource.Id.txtCategoria);
            txtCategoria.Text = categoria.Nombre;
            txtCategoria.Click += (object sender, EventArgs e) => OnBackPressed();
            Typefaces.Set(txtCategoria, TF.BebasNeue, TypefaceStyle.Normal);

            var imgMini = FindViewById<ImageView>(Resource.Id.imgMini);
            var textViewMNombre = FindViewById<TextView>(Resource.Id.txtNombreMini);
            var textViewMTitulo = FindViewById<TextView>(Resource.Id.txtTituloMini);
            Typefaces.Set(textViewMNombre, TF.Segoe, TypefaceStyle.Bold);
            Typefaces.Set(textViewMTitulo, TF.Segoe, TypefaceStyle.Normal);
            // The star icon is the fallback badge; it is replaced only when the item has a
            // subcategory entry with at least one image.
            imgMini.SetImageResource(Resource.Drawable.abc_ic_star_black_36dp);

            var catNombre = "Comercios";
            if (info.SubcategoriaID > 0)
            {
                var infoSubcat = InfoManager.GetInfo(info.SubcategoriaID);
                if (infoSubcat != null)
                {
                    catNombre = infoSubcat.Titulo;
                    if (infoSubcat.NumImages > 0)
                    {
                        // The badge URL asks for a 60 dp square converted to pixels, and carries
                        // VGallery so that a new gallery version yields a new URL, which Picasso,
                        // caching by URL, loads afresh.
                        string urlCat = Core.Helpers.GetHost() + "/Images.ashx?id2=" + infoSubcat.ID.ToString() + "&id4=1&v=" + infoSubcat.VGallery + "&mw=" + Helpers.dpToPx(60) + "&mh=" + Helpers.dpToPx(60);
                        Picasso.With(this).Load(urlCat).Into(imgMini);
                        imgMini.SetScaleType(ImageView.ScaleType.FitStart);
                    }
                }
            }
            textViewMNombre.SetText(catNombre, TextView.BufferType.Normal);
            if (string.IsNullOrEmpty(info.Titulo))
            {
                textViewMTitulo.LayoutParameters.Height = 0;
            } else
            {
                textViewMTitulo.SetText(info.Titulo, TextView.BufferType.Normal);
                textViewMTitulo.LayoutParameters.Height = ViewGroup.LayoutParams.WrapContent;
            }

            // Shop agenda events show a start date and an optional end date; every other item
            // shows info.Fecha alone.
            if (info.CategoriaID == Misarex.Constants.IdCatAgendaComercios)
            {
                var TextViewFecha = FindViewById<TextView>(Resource.Id.TTFecha);
                var TextViewFechaFin = FindViewById<TextView>(Resource.Id.TTFechaIni);
                var TextViewFechaEvento = FindViewById<TextView>(Resource.Id.txtFecha);
                var lFini = FindViewById<LinearLayout>(Resource.Id.lFini);
                var TextViewFechaEventoFin = FindViewById<TextView>(Resource.Id.txtFechaIni);
                var fecha = info.FechaEvento.ToString("d MMMM yyyy");
                var hora = info.FechaEvento.ToString("HH:mm");
                // The time is appended only when it is not midnight: an event at 00:00 shows only
                // day, month and year, one at 18:30 gets " 18:30"; month names follow the current
                // culture.
                if (hora != "00:00") fecha += " " + hora;
                TextViewFechaEvento.SetText(fecha, TextView.BufferType.Normal);
                // DateTime.MinValue stands for no end date: the label reads "Día:" and the
                // end-date row is removed from layout; otherwise the first date is labelled
                // "Inicio:".
                if (info.FechaEventoFin == System.DateTime.MinValue)
                {
                    TextViewFecha.Text = "Día:";
                    lFini.Visibility = ViewStates.Gone;
                } else
                {
                    TextViewFecha.Text = "Inicio:";
                    var fechaFin = info.FechaEventoFin.ToString("d MMMM yyyy");
                    var horaFin = info.FechaEventoFin.ToString("HH:mm");
                    if (horaFin != "00:00") fechaFin += " " + horaFin;
                    TextViewFechaEventoFin.SetText(fechaFin, TextView.BufferType.Normal);
                    lFini.Visibility = ViewStates.Visible;
                }

                Typefaces.Set(TextViewFecha, TF.Segoe, TypefaceStyle.Bold);
                Typefaces.Set(TextViewFechaFin, TF.Segoe, TypefaceStyle.Bold);
                Typefaces.Set(TextViewFechaEvento, TF.Segoe, TypefaceStyle.Normal);
                Typefaces.Set(TextViewFechaEventoFin, TF.Segoe, TypefaceStyle.Normal);

            } else
            { 
                var TextViewFecha = FindViewById<TextView>(Resource.Id.TTFecha);
                TextViewFecha.Text = "Fecha:";
                var TextViewFechaEvento = FindViewById<TextView>(Resource.Id.txtFecha);
                // The backslash escapes h, so a literal "h." follows the time, for example "...
                // 18:30 h.".
                TextViewFechaEvento.SetText(info.Fecha.ToString("d MMM yyyy HH:mm \\h."), TextView.BufferType.Normal);

                FindViewById<LinearLayout>(Resource.Id.lFini).Visibility = ViewStates.Gone;

                Typefaces.Set(TextViewFecha, TF.Segoe, TypefaceStyle.Bold);
                Typefaces.Set(TextViewFechaEvento, TF.Segoe, TypefaceStyle.Normal);
            }

            var TextViewInfo = FindViewById<TextView>(Resource.Id.txtInfo);
            // The link mask is set before SetText because Android applies auto-linking when the
            // text is set; web addresses, e-mail addresses and phone numbers become tappable.
            TextViewInfo.AutoLinkMask = Android.Text.Util.MatchOptions.WebUrls | Android.Text.Util.MatchOptions.EmailAddresses | Android.Text.Util.MatchOptions.PhoneNumbers;
            TextViewInfo.SetText(info.Texto, TextView.BufferType.Normal);

            Typefaces.Set(TextViewInfo, TF.SegoeLight, TypefaceStyle.Normal);

            var imgGrande = FindViewById<ImageView>(Resource.Id.imgGrande);
            if (!String.IsNullOrEmpty(info.Imagen))
            {
                // The shown image is requested at the screen's pixel width; the URL without mw,
                // stored in the view's Tag, is what OnImageClick passes to the zoom screen.
                urlImagen = Core.Helpers.GetHost() + "/Images.ashx?id2=" + info.ID.ToString() + "&v=" + info.VGallery + "&mw=" + Resources.DisplayMetrics.WidthPixels.ToString();
                Picasso.With(this).Load(urlImagen).Into(imgGrande);
                var urlImagenGrande = Core.Helpers.GetHost() + "/Images.ashx?id2=" + info.ID.ToString() + "&v=" + info.VGallery;
                imgGrande.Tag = urlImagenGrande;
                imgGrande.Click += OnImageClick;
            } else
            {
                imgGrande.Visibility = ViewStates.Gone;
            }

            var btnWeb = FindViewById<ImageButton>(Resource.Id.btnWebFoot);
            btnWeb.Click += (sender, e) =>
            {
                // Sharing needs a connection; without one an error alert with a no-op callback is
                // shown instead of the share menu.
                if (Helpers.HayInternet(this))
                {
                    AlertDialog.Builder dialog = new AlertDialog.Builder(this);
                    dialog.SetTitle("Compartir con");
                    dialog.SetItems(CompartirItems, CompartirClicked);
                    dialog.Create();
                    dialog.Show();
                } else
                {
                    Helpers.Alert(this, "Error", "No hay conexión a Internet", false, (Android.App.Result res) => { return; });
                }
            };

            var btnSuscribirse = FindViewById<ImageButton>(Resource.Id.btnSuscribirseFoot);
            // Subscription applies only to agenda events that belong to a shop subcategory; other
            // items lose the button.
            if (info.CategoriaID == Misarex.Constants.IdCatAgendaComercios && info.SubcategoriaID > 0)
            {
                // Subscribed subcategory IDs are stored per municipality as a '#'-separated list;
                // wrapping it in '#' makes Contains match whole IDs: stored "12#7" becomes
                // "#12#7#", which contains "#7#" but not "#1#".
                var notif = "#" + Helpers.GetPrefNotif(this, info.MunicipioID) + "#";
                if (notif.Contains("#" + info.SubcategoriaID.ToString() + "#"))
                {
                    btnSuscribirse.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.ic_action_bell_filled));
                }

                btnSuscribirse.Click += (sender, e) =>
                {
                    // Preferences are read again on each tap because an earlier tap may have
                    // changed them; the dialog callback below uses this fresh value.
                    notif = "#" + Helpers.GetPrefNotif(this, info.MunicipioID) + "#";
                    if (notif.Contains("#" + info.SubcategoriaID.ToString() + "#"))
                    {
                        // Unsubscribing swaps the ID and its delimiters for one '#' and trims the
                        // ends: "#12#7#" minus 7 becomes "#12#" and is saved as "12".
                        Helpers.SavePrefNotif(info.MunicipioID, notif.Replace("#" + info.SubcategoriaID.ToString() + "#", "#").Trim('#'));
                        // Registration is redone on a separate thread so the call stays off the UI
                        // thread after the list changes.
                        new System.Threading.Thread(() => Helpers.RegisterCGM(this)).Start();
                        btnSuscribirse.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.ic_action_bell));
                    } else
                    {
                        Helpers.Alert(this, "Suscribirse a Eventos", "¿Desea suscribirse a los eventos de este comercio?\n\nSi se subscribe será notificado cada vez que el comercio cree un nuevo evento.", true, (Android.App.Result res) =>
                        {
                            if (res == Result.Ok)
                            {
                                // Appends the ID after the trimmed list: "#12#" plus 7 saves
                                // "12#7"; if GetPrefNotif returns an empty string, "##" plus 7
                                // saves "#7", which still matches after re-wrapping.
                                Helpers.SavePrefNotif(info.MunicipioID, notif.Trim('#') + "#" + info.SubcategoriaID.ToString());
                                new System.Threading.Thread(() => Helpers.RegisterCGM(this)).Start();
                                btnSuscribirse.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.ic_action_bell_filled));
                            }
                        });
                    }
                };
            } else
            {
                btnSuscribirse.Visibility = ViewStates.Gone;
            }

            var btnCalendar = FindViewById<ImageButton>(Resource.Id.btnCalendarFoot);
            btnCalendar.Click += (object sender, EventArgs e) =>
            {
                Intent calIntent = new Intent(Intent.ActionEdit);
                calIntent.SetType("vnd.android.cursor.item/event");

                // Begin and end are both midnight of the event day in the device time zone; with
                // allDay set the calendar app treats it as a whole-day entry.
                long startMills = GetDateTimeMS(info.FechaEvento.Year, info.FechaEvento.Month, info.FechaEvento.Day, 0, 0);
                long endMills = GetDateTimeMS(info.FechaEvento.Year, info.FechaEvento.Month, info.FechaEvento.Day, 0, 0);

                calIntent.PutExtra("beginTime", startMills);
                calIntent.PutExtra("endTime", endMills);
                calIntent.PutExtra("allDay", true);
                calIntent.PutExtra("title", info.Titulo);
                calIntent.PutExtra("description", info.Texto);

                StartActivity(calIntent);
            };

            var btnFavoritosFoot = FindViewById<ImageButton>(Resource.Id.btnFavoritosFoot);
            // The stored state is read once; afterwards the click handler flips isFavorite first
            // and then persists it, so icon, toast and store follow the flipped value.
            isFavorite = FavoritesManager.IsFavorite(info.ID);
            if (isFavorite)
            {
                btnFavoritosFoot.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.ic_action_fav_filled));
            } else
            {
                btnFavoritosFoot.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.ic_action_fav_empty));
            }
            btnFavoritosFoot.Click += (object sender, EventArgs e) =>
            {
                isFavorite = !isFavorite;
                if (isFavorite)
                {
                    btnFavoritosFoot.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.ic_action_fav_filled));
                    FavoritesManager.AddFavorite(info.ID);
                    Toast.MakeText(this, "Añadido a Favoritos", ToastLength.Short).Show();
                } else
                {
                    btnFavoritosFoot.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.ic_action_fav_empty));
                    FavoritesManager.RemoveFavorite(info.ID);
                    Toast.MakeText(this, "Eliminado de Favoritos", ToastLength.Short).Show();
                }
            };

            ConfigCabecera(LocalClassName);

            if (!info.Leido) //Marcamos como leído
            {
                Core.Helpers.SetInfoToLeido(info);
            }

        }
        private string urlImagen = "";
        ProgressDialog progressdialog;
        /// <summary>
        /// Item loaded in OnCreate; the click lambdas and CompartirClicked read it later.
        /// </summary>
        private Info info;
        /// <summary>
        /// Set from the "returnToInicio" extra, false when absent; OnBackPressed uses it.
        /// </summary>
        private bool returnToInicio;

        public void OnImageClick(object sender, EventArgs e)
        {
            ImageView imagen = (ImageView)sender;
            Intent intent = new Intent(this, typeof(ImageZoom));
            // Tag holds the full-size image URL set in OnCreate, passed to ImageZoom as the "img"
            // extra.
            intent.PutExtra("img", imagen.Tag.ToString());
            StartActivity(intent);

        }

        /// <summary>
        /// Builds epoch milliseconds from local date parts; Java months run from zero, hence month
        /// - 1, so month 3 is stored as 2 and means March.
        /// </summary>
        static long GetDateTimeMS(int yr, int month, int day, int hr, int min)
        {
            Java.Util.Calendar c = Java.Util.Calendar.GetInstance(Java.Util.TimeZone.Default);

            c.Set(Java.Util.CalendarField.Minute, min);
            c.Set(Java.Util.CalendarField.HourOfDay, hr);
            c.Set(Java.Util.CalendarField.Date, day);
            c.Set(Java.Util.CalendarField.Month, month - 1);
            c.Set(Java.Util.CalendarField.Year, yr);
            return c.TimeInMillis;
        }

        private void CompartirClicked(object sender, DialogClickEventArgs e)
        {
            // e.Which is the tapped position in CompartirItems; the label it maps to picks the
            // Helpers publishing method.
            switch (CompartirItems[e.Which])
            {
                case "Facebook":
                    Helpers.PublicarEnFacebook(info, this);
                    break;
                case "Twitter":
                    Helpers.PublicarEnTwitter(info, this);
                    break;
                case "Google Plus":
                    Helpers.PublicarEnGooglePlus(info, this);
                    break;
                case "Whatsapp":
                    Helpers.PublicarEnWhatsApp(info, this);
                    break;
            }
        }

        /// <summary>
        /// Any progress dialog still showing is dismissed and dropped when the screen returns to
        /// the foreground.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            if (progressdialog != null)
            {
                progressdialog.Dismiss();
                progressdialog = null;
            }
        }

        bool isFavorite;

        public override void OnBackPressed()
        {
            // ClearTop closes the activities above an InicioScreen already in the task, this one
            // included; otherwise normal back handling finishes this screen.
            if (returnToInicio)
            {
                Intent i = new Intent(this, typeof(InicioScreen));
                i.SetFlags(ActivityFlags.ClearTop);
                StartActivity(i);
            } else
            {
                base.OnBackPressed();
            }

        }

    }
}
