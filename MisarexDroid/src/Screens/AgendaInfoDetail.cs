/*
 * Shows one agenda event as an Android screen. OnCreate reads the event ID from the Intent, loads
 * the event, and exits through OnBackPressed if the event is missing. Otherwise it fills the views
 * with the category colour, a per-subtype subtitle and icon, the dates, autolinked text and an
 * optional image. It then wires the share, subscribe, calendar and favourite buttons, which all
 * act on the loaded info. A background thread marks an unread event as read and recounts the
 * unread events of its municipality. OnBackPressed goes either to InicioScreen or to the previous
 * screen, depending on the returnToInicio extra.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Webkit;
using Android.Widget;
using Misarex.BL;
using Javax.Security.Auth;
using Misarex.Core;
using Android.Graphics;
using Misarex.BL.Managers;
using Java.Util;
using static Android.Provider.CallLog;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Util;
using Misarex.Droid.Clases;
using Android.Text.Util;
using Android.Views.Animations;

namespace Misarex.Droid.Screens
{
    /// <summary>
    /// The screen stays in its natural orientation whatever the sensor reports, and uses the
    /// framework theme without a title bar.
    /// </summary>
    [Activity(Label = "AgendaInfoDetail",  ScreenOrientation = Android.Content.PM.ScreenOrientation.Nosensor, Theme = "@android:style/Theme.NoTitleBar")]
    public class AgendaInfoDetail : BaseScreen
    {
        /// <summary>
        /// Language code passed to the category lookup for the header name and colour.
        /// </summary>
        protected const string lng = "es";
        protected ListView MenuListView;
        protected int InfoID;
        private bool isFavorite;
        private ProgressDialog progressdialog;
        private Misarex.BL.Info info;
        /// <summary>
        /// Read from the Intent in OnCreate; when true, OnBackPressed opens InicioScreen instead of
        /// the default back navigation.
        /// </summary>
        private bool returnToInicio;
        /// <summary>
        /// Screen-width image URL; it is empty unless the event has an image.
        /// </summary>
        string urlImagen = "";

        /// <summary>
        /// The order of this array sets the order of the share dialog rows. CompartirClicked maps a
        /// row index back to one of these strings, so the strings there must match these exactly.
        /// </summary>
        private string[] CompartirItems = { "Facebook", "Twitter", "Google Plus", "Whatsapp" };

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.AgendaDetail);

            Misarex.BL.CategoriaInfo category = Misarex.BL.Managers.CategoriasManager.GetCategoriaInfo(lng, (int)InfoCategorias.AgendaEventos, ((MisarexApp)Application).CodigoMuni);
            // The colour is stored without a leading '#', so one is prepended for ParseColor; for
            // example "FF8800" becomes "#FF8800". A null or empty colour leaves the layout's own
            // backgrounds.
            if (!string.IsNullOrEmpty(category.Color))
            {
                FindViewById<RelativeLayout>(Resource.Id.bkCategoria).SetBackgroundColor(Color.ParseColor("#" + category.Color));
                FindViewById<TextView>(Resource.Id.tvTitulo).SetBackgroundColor(Color.ParseColor("#" + category.Color));
            }

            // Defaults to -1 when the caller passed no InfoID extra.
            InfoID = Intent.GetIntExtra("InfoID", -1);
            returnToInicio = Intent.GetBooleanExtra("returnToInicio", false);
            info = Misarex.BL.Managers.InfoManager.GetInfo(InfoID);
            if (info == null)
            {
                // An event that no longer exists goes back at once, to InicioScreen when
                // returnToInicio asks it. The return keeps the rest of OnCreate from touching a
                // null info.
                OnBackPressed();
                return;
            }

            // The read flag and the unread counters are written on a separate thread so the UI
            // thread does not block on storage.
            if (!info.Leido)
            {
                // Lanza thread
                new Thread(() => 
                {
                    info.Leido = true;
                    Misarex.BL.Managers.InfoManager.UpdateInfo(info, false);
                    IList<Misarex.BL.Info> infos = Misarex.BL.Managers.InfoManager.GetInfosPorMuniTipoInfo(info.MunicipioID, (sbyte)InfoCategorias.AgendaEventos);
                    // The municipality's agenda events are reloaded after the update, so the
                    // unread count includes the change just made. For example, 10 events with 3
                    // unread before opening give 10 and 2. infos.Count is passed twice, in the
                    // third and fifth arguments.
                    int cntInfosNoLeidos = infos.Count(x => !x.Leido);
                    Misarex.BL.Managers.MuniCatsManager.UpdateMuniCat(info.MunicipioID, (int)InfoCategorias.AgendaEventos, infos.Count, cntInfosNoLeidos, infos.Count);
                }).Start();
            }

            Button btnCategoria = FindViewById<Button>(Resource.Id.btnCategoria);
            btnCategoria.Text = category.Nombre;
            // The category button acts as a back button and follows the same returnToInicio rule.
            btnCategoria.Click += delegate
            {
                OnBackPressed();
            }; 
            Typefaces.Set(btnCategoria, TF.BebasNeue);

            ImageView icono = FindViewById<ImageView>(Resource.Id.icono);
            TextView tvSubtitulo = FindViewById<TextView>(Resource.Id.tvSubtitulo);
            TextView tvTitulo = FindViewById<TextView>(Resource.Id.tvTitulo);
            Typefaces.Set(tvSubtitulo, TF.Segoe, TypefaceStyle.Bold);
            Typefaces.Set(tvTitulo, TF.Segoe);

            // CategoriaID is read as an InfoSubtipoInfo. A value with no matching case leaves the
            // subtitle and icon as the layout defines them.
            switch ((InfoSubtipoInfo)info.CategoriaID)
            {
                case InfoSubtipoInfo.Ayuntamiento:
                    tvSubtitulo.SetText("Ayuntamiento", TextView.BufferType.Normal);
                    icono.SetImageResource(Resource.Drawable.ayuntamiento);
                    break;

                case InfoSubtipoInfo.RecaudacionMunicipal:
                    tvSubtitulo.SetText("Recaudación Municipal", TextView.BufferType.Normal);
                    icono.SetImageResource(Resource.Drawable.recaudacion);
                    break;

                case InfoSubtipoInfo.Asociaciones:
                    string titulo = "Asociaciones";
                    icono.SetImageResource(Resource.Drawable.asociaciones);
                    // For associations, SubcategoriaID is the ID of another Info, the
                    // association's own record. Its title replaces the generic subtitle, and its
                    // gallery image replaces the icon.
                    if (info.SubcategoriaID > 0)
                    {
                        Misarex.BL.Info inf = Misarex.BL.Managers.InfoManager.GetInfo(info.SubcategoriaID);
                        if (inf != null)
                        {
                            titulo = inf.Titulo;

                            // Imagen
                            if (inf.NumImages > 0)
                            {
                                // Requests a 60 dp square image, converted to pixels for this
                                // device. The built-in drawable set just above stays visible until
                                // Picasso finishes loading.
                                string url = Misarex.Core.Helpers.GetHost() + "/Images.ashx?id2=" + inf.ID.ToString() + "&id4=1&v=" + inf.VGallery.ToString() + "&mw=" + Helpers.dpToPx(60).ToString() + "&mh=" + Helpers.dpToPx(60).ToString();
                                Square.Picasso.Picasso.With(this).Load(url).Into(icono);
                                icono.SetScaleType(ImageView.ScaleType.FitStart);
                            }
                        }
                    }
                    tvSubtitulo.SetText(titulo, TextView.BufferType.Normal);
                    break;

                case InfoSubtipoInfo.Fiestas:
                    tvSubtitulo.SetText("Fiestas", TextView.BufferType.Normal);
                    icono.SetImageResource(Resource.Drawable.fiestas);
                    break;

                case InfoSubtipoInfo.Cultura:
                    tvSubtitulo.SetText("Cultura", TextView.BufferType.Normal);
                    icono.SetImageResource(Resource.Drawable.cultura);
                    break;

                case InfoSubtipoInfo.Comercios:
                    string sTitulo = "Comercios";
                    icono.SetImageResource(Resource.Drawable.comercio);
                    // Same lookup as the Asociaciones case, for the shop's own record.
                    if (info.SubcategoriaID > 0)
                    {
                        Misarex.BL.Info inf = Misarex.BL.Managers.InfoManager.GetInfo(info.SubcategoriaID);
                        if (inf != null)
                        {
                            sTitulo = inf.Titulo;

                            // Imagen
                            if (inf.NumImages > 0)
                            {
                                string url = Misarex.Core.Helpers.GetHost() + "/Images.ashx?id2=" + inf.ID.ToString() + "&id4=1&v=" + inf.VGallery.ToString() + "&mw=" + Helpers.dpToPx(60).ToString() + "&mh=" + Helpers.dpToPx(60).ToString();
                                // Visibility and scale type change only in the success callback.
                                // The empty error callback keeps the built-in comercio drawable.
                                Square.Picasso.Picasso.With(this).Load(url).Into(icono, new ImageLoadCallback(() =>
                                {
                                    icono.Visibility = ViewStates.Visible;
                                    icono.SetScaleType(ImageView.ScaleType.FitStart);
                                },
                                () =>
                                {
                                }));
                            }
                        }
                    }
                    tvSubtitulo.SetText(sTitulo, TextView.BufferType.Normal);
                    break;

                case InfoSubtipoInfo.Deportes:
                    tvSubtitulo.SetText("Deportes", TextView.BufferType.Normal);
                    icono.SetImageResource(Resource.Drawable.deporte);
                    break;
            }

            // An empty title collapses the title view to zero height, so it takes no space but
            // stays in the layout.
            if (string.IsNullOrEmpty(info.Titulo))
                tvTitulo.LayoutParameters.Height = 0;
            else
            {
                tvTitulo.SetText(info.Titulo, TextView.BufferType.Normal);
                tvTitulo.LayoutParameters.Height = ViewGroup.LayoutParams.WrapContent;
            }

            TextView labelFecha = FindViewById<TextView>(Resource.Id.labelFecha);
            TextView labelFechaFin = FindViewById<TextView>(Resource.Id.labelFechaFin);
            TextView tvFecha = FindViewById<TextView>(Resource.Id.tvFecha);
            // The month name follows the current culture. The time is added only when it is not
            // exactly midnight: an event at 18:30 gets " 18:30" appended, while one at 00:00 shows
            // the date alone.
            string fecha = info.FechaEvento.ToString("d MMMM yyyy");
            string hora = info.FechaEvento.ToString("HH:mm");
            if (hora != "00:00")
                fecha += " " + hora;
            tvFecha.SetText(fecha, TextView.BufferType.Normal);

            // Fecha Fin
            LinearLayout llfechaFin = FindViewById<LinearLayout>(Resource.Id.llFechaFin);
            TextView tvFechaFin = FindViewById<TextView>(Resource.Id.tvFechaFin);
            // DateTime.MinValue marks an event with no end date. The single date is then labelled
            // as the day and the end row is hidden; otherwise the first date is labelled as the
            // start.
            if (info.FechaEventoFin == DateTime.MinValue)
            {
                labelFecha.Text = "Día:";
                llfechaFin.Visibility = ViewStates.Gone;
            }
            else
            {
                labelFecha.Text = "Inicio:";
                string fechaFin = info.FechaEventoFin.ToString("d MMMM yyyy");
                string horaFin = info.FechaEventoFin.ToString("HH:mm");
                if (horaFin != "00:00")
                    fechaFin += " " + horaFin;
                tvFechaFin.SetText(fechaFin, TextView.BufferType.Normal);
                llfechaFin.Visibility = ViewStates.Visible;
            }

            TextView tvTexto = FindViewById<TextView>(Resource.Id.tvTexto);
            // The autolink mask is set before SetText, because Android finds the links when the
            // text is set.
            tvTexto.AutoLinkMask = MatchOptions.WebUrls | MatchOptions.EmailAddresses | MatchOptions.PhoneNumbers;
            tvTexto.SetText(info.Texto, TextView.BufferType.Normal);
            Typefaces.Set(tvTexto, TF.SegoeLight);


            Typefaces.Set(labelFecha, TF.Segoe, TypefaceStyle.Bold);
            Typefaces.Set(labelFechaFin, TF.Segoe, TypefaceStyle.Bold);
            Typefaces.Set(tvFecha, TF.Segoe);
            Typefaces.Set(tvFechaFin, TF.Segoe);

            ImageView imgViewUnica = FindViewById<ImageView>(Resource.Id.imgViewUnica);

            if (!string.IsNullOrEmpty(info.Imagen))
            { 
                // The displayed image is requested at the screen's pixel width. uriZoom leaves out
                // that width parameter and is the URL handed to the zoom screen.
                urlImagen = Misarex.Core.Helpers.GetHost() + "/Images.ashx?id2=" + info.ID + "&v=" + info.VGallery + "&mw=" + this.Resources.DisplayMetrics.WidthPixels;
				string uriZoom = Misarex.Core.Helpers.GetHost() + "/Images.ashx?id2=" + info.ID + "&v=" + info.VGallery;
						   
                // The Tag and click handler are set only after a successful load, so OnImageClick
                // always finds a Tag on this view. A failed load leaves the image without zoom.
                Square.Picasso.Picasso.With(this).Load(urlImagen).Into(imgViewUnica, new ImageLoadCallback(() => {
                    imgViewUnica.Visibility = ViewStates.Visible;
                    imgViewUnica.Tag = uriZoom;
                    imgViewUnica.Click += OnImageClick;
					Animation anim = AnimationUtils.LoadAnimation(this, Resource.Animation.fade_in);
					imgViewUnica.StartAnimation(anim);
                } , () => { }));
            }
            else
                imgViewUnica.Visibility = ViewStates.Gone;

            ImageButton btnCompartir = FindViewById<ImageButton>(Resource.Id.btnCompartir);
            btnCompartir.Click += (object sender, EventArgs e) =>
            {
                // Sharing needs a connection. Without one, an alert appears and no dialog is
                // shown.
                if (Helpers.HayInternet(this))
                {
                    AlertDialog.Builder miAlertDialog = new AlertDialog.Builder(this);
                    miAlertDialog.SetTitle("Compartir con");
                    miAlertDialog.SetItems(CompartirItems, CompartirClicked);
                    miAlertDialog.Create();
                    miAlertDialog.Show();
                }
                else
                {
                    Helpers.Alert(this, "Error", "No hay conexión a Internet", false, (res) => { });
                }
            };

            ImageButton btnSuscribirse = FindViewById<ImageButton>(Resource.Id.btnSuscribirse);

            // Subscribing applies only to association events that point to an association record;
            // every other event hides the button.
            if (info.CategoriaID == (int)InfoSubtipoInfo.Asociaciones && info.SubcategoriaID > 0)
            {
                // Si ya está suscrito
                string notif = "#" + Helpers.GetPrefNotif(this, info.MunicipioID) + "#";
                if (notif.Contains("#" + info.SubcategoriaID + "#"))
                {
                    btnSuscribirse.SetImageDrawable(this.Resources.GetDrawable(Resource.Drawable.agenda_guardado));
                }

                btnSuscribirse.Click += (object sender, EventArgs e) =>
                {
                    // The preference is read again on each click, so a change made from another
                    // screen is seen. The subscribe callback below also uses this fresh value.
                    notif = "#" + Helpers.GetPrefNotif(this, info.MunicipioID) + "#";
                    if (notif.Contains("#" + info.SubcategoriaID + "#"))
                    {
                        // Desuscribir
                        Helpers.SavePrefNotif(info.MunicipioID, notif.Replace("#" + info.SubcategoriaID + "#", "#").Trim('#'));
                        // Helpers.RegisterCGM runs on a new thread after each preference change.
                        new System.Threading.Thread(() => Helpers.RegisterCGM(this)).Start();
                        btnSuscribirse.SetImageDrawable(this.Resources.GetDrawable(Resource.Drawable.agenda_no_guardado));
                    }
                    else
                    {
                        // Subscribir
                        Helpers.Alert(this, "Suscribirse a Eventos", "¿Desea suscribirse a los eventos de esta asociación?\n\nSi se subscribe será notificado cada vez que la asociación cree un nuevo evento.", true, (res) =>
                        {
                            if (res == Result.Ok)
                            {
                                // Adding 9 to "#3#7#" trims to "3#7" and saves "3#7#9". Saving and
                                // changing the icon happen only when the user confirms.
                                Helpers.SavePrefNotif(info.MunicipioID, notif.Trim('#') + "#" + info.SubcategoriaID);

                                new System.Threading.Thread(() => Helpers.RegisterCGM(this)).Start();
                                btnSuscribirse.SetImageDrawable(this.Resources.GetDrawable(Resource.Drawable.agenda_guardado));
                            }
                        });
                    }
                };

            }
            else
            {
                btnSuscribirse.Visibility = ViewStates.Gone;
            }

            ImageButton btnAgenda = FindViewById<ImageButton>(Resource.Id.btnCalendario);
            btnAgenda.Click += (object sender, EventArgs e) =>
            {
                Intent intent = new Intent(Intent.ActionEdit);
                intent.SetType("vnd.android.cursor.item/event");

                // Hour and minute are fixed at 0, and the extras below mark the entry all-day, so
                // only the event's date reaches the calendar. The end time equals the start.
                long startTimeMillis = GetDateTimeMS(info.FechaEvento.Year, info.FechaEvento.Month, info.FechaEvento.Day, 0, 0);

                intent.PutExtra("beginTime", startTimeMillis);
                intent.PutExtra("endTime", startTimeMillis);
                intent.PutExtra("allDay", true);
                intent.PutExtra("title", info.Titulo);
                intent.PutExtra("description", info.Texto);
                // Starts an ACTION_EDIT intent for a calendar event, so the user reviews the entry
                // in a calendar app before it is saved.
                StartActivity(intent);

            };

            ImageButton btnFavoritosFoot = FindViewById<ImageButton>(Resource.Id.btnFavoritosFoot);
            // The stored favourite state picks the starting icon: detalle_add_fav when it is a
            // favourite, detalle_fav when it is not.
            this.isFavorite = Misarex.BL.Managers.FavoritesManager.IsFavorite(info.ID);
            if (this.isFavorite)
            {
                btnFavoritosFoot.SetImageDrawable(this.Resources.GetDrawable(Resource.Drawable.detalle_add_fav));
            }
            else
            {
                btnFavoritosFoot.SetImageDrawable(this.Resources.GetDrawable(Resource.Drawable.detalle_fav));
            }
            btnFavoritosFoot.Click += (object sender, EventArgs e) =>
            {
                // The local flag flips first, then the icon, the stored favourite and the toast
                // all follow the new value.
                this.isFavorite = !this.isFavorite;
                if (this.isFavorite)
                {
                    btnFavoritosFoot.SetImageDrawable(this.Resources.GetDrawable(Resource.Drawable.detalle_add_fav));
                    Misarex.BL.Managers.FavoritesManager.AddFavorite(info.ID);

                    Toast.MakeText(this, "Añadido a Favoritos", ToastLength.Short).Show();
                }
                else
                {	
                    btnFavoritosFoot.SetImageDrawable(this.Resources.GetDrawable(Resource.Drawable.detalle_fav));
                    Misarex.BL.Managers.FavoritesManager.RemoveFavorite(info.ID);

                    Toast.MakeText(this, "Eliminado de Favoritos", ToastLength.Short).Show();
                }
            };

            ConfigCabecera(LocalClassName);

            if (!info.Leido)
            {
                Misarex.Core.Helpers.SetInfoToLeido(info);
            }

        }

        public void OnImageClick(object sender, EventArgs e)
        {
            // Only registered on imgViewUnica after its image loaded, so sender is that view and
            // its Tag holds the full-size URL.
            ImageView image = (ImageView) sender;
			Intent intent = new Intent(this, typeof(ImageZoom));
			intent.PutExtra("img", image.Tag.ToString());
            StartActivity(intent);
        }

        /// <summary>
        /// Builds epoch milliseconds in the device's default time zone. Only the given fields are
        /// set on a Calendar that starts at the current time.
        /// </summary>
        private static long GetDateTimeMS(int yr, int month, int day, int hr, int min)
        {
            Java.Util.Calendar c = Java.Util.Calendar.GetInstance(Java.Util.TimeZone.Default);

            c.Set(Java.Util.CalendarField.Minute, min);
            c.Set(Java.Util.CalendarField.HourOfDay, hr);
            c.Set(Java.Util.CalendarField.DayOfMonth, day);
            // Java Calendar months are zero-based, so month 1 (January) is stored as 0.
            c.Set(Java.Util.CalendarField.Month, month-1);
            c.Set(Java.Util.CalendarField.Year, yr);
            return c.TimeInMillis;
        }

        private void CompartirClicked(object sender, DialogClickEventArgs e)
        {
            // e.Which is the index of the tapped row, which matches the index in CompartirItems
            // because the dialog was built from that array.
            String option = this.CompartirItems[e.Which];
            switch (option)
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

        protected override void OnResume()
        {
            base.OnResume();
            // Closes a pending progress dialog when the screen comes back to the foreground, and
            // clears the field so it is not dismissed twice.
            if (progressdialog != null)
            {
                progressdialog.Dismiss();
                progressdialog = null;
            }
        }

        public override void OnBackPressed()
        {
            // With ClearTop, an InicioScreen already in the task is brought to the front and the
            // activities above it, this one included, are removed. The same path runs from
            // OnCreate when the event is missing.
            if (returnToInicio)
            {
                Intent i = new Intent(this, typeof(InicioScreen));
                i.SetFlags(ActivityFlags.ClearTop);
                StartActivity(i);
            }
            else
                base.OnBackPressed();
        }

    }
}
