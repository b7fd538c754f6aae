/*
 * Shows one announcement item in full: category heading and icon, titles, date, text with
 * clickable links and an optional image, plus sharing, favourites and read-aloud. OnCreate loads
 * the item named by the InfoID extra and fills the views, copying the date, headings and text into
 * the tts_ fields as it goes. TTS_LeerTexto speaks those fields, but only after OnInit has
 * reported that the engine is ready. OnPause cuts off speech this screen started and OnDestroy
 * shuts the engine down. OnBackPressed returns to the previous screen or, when the caller set
 * returnToInicio, opens the start screen.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Square.Picasso;
using Android.Speech.Tts;
using Java.Util;
using Android.Util;
using Android.Views.Animations;
using Android.Text.Util;
using Misarex.Droid.Clases;
using Misarex.BL;
using Misarex.Core;

namespace Misarex.Droid.Screens
{
    [Activity(Label = "MisarexInfoDetail", Theme = "@android:style/Theme.NoTitleBar", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]			
	public class MisarexInfoDetail : BaseScreen, TextToSpeech.IOnInitListener
	{
        protected ListView MenuListView;
        /// <summary>
        /// Stays -1 when the extra is missing, and that value is then passed to GetInfo.
        /// </summary>
        protected int InfoID = 0;
        /// <summary>
        /// Mirrors the favourites store for this item; each tap flips it, then the store is updated
        /// to match.
        /// </summary>
        private bool isFavorite;
        Misarex.BL.Info info;
        /// <summary>
        /// Read from the intent in OnCreate; decides what OnBackPressed does.
        /// </summary>
        private bool returnToInicio = false;
        /// <summary>
        /// Image URL limited to the screen width; set only when the item has an image to show.
        /// </summary>
        private string urlImagen = "";
        /// <summary>
        /// Labels for the share dialog; CompartirClicked maps the chosen index back to these same
        /// strings, so their spelling must match its cases.
        /// </summary>
        private string[] CompartirItems = new string[] { "Facebook", "Twitter", "Google Plus", "Whatsapp" };
        /// <summary>
        /// Set only by a successful OnInit; until then, tapping to read aloud does nothing.
        /// </summary>
        private bool swTTS_ok = false;
        /// <summary>
        /// Set once the user confirms reading aloud, so OnPause interrupts the engine only if this
        /// screen spoke.
        /// </summary>
        private bool swSomeTTSPlayed = false;
        /// <summary>
        /// Each tts_ field stays empty when its view is not filled; for example, tts_titulo1 stays
        /// empty for a category outside the switch below.
        /// </summary>
        private string tts_titulo1 = "";
        private string tts_titulo2 = "";
        private string tts_fecha = "";
        private string tts_texto = "";        

        /// <summary>
        /// Created in OnCreate with this screen as its init listener, which makes OnInit run later.
        /// </summary>
        public TextToSpeech SpeechText { get; set; }

        protected override void OnCreate(Bundle bundle)
		{			
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.MisarexInfoDetail);

            // Head and menu colours and the back button label come from the IdCatMisarex category
            // for the application's current municipality; Color is stored without '#', which is
            // added before parsing.
            Misarex.BL.CategoriaInfo cat = Misarex.BL.Managers.CategoriasManager.GetCategoriaInfo("es", Misarex.Constants.IdCatMisarex, (Application as MisarexApp).CodigoMuni);
            if (!string.IsNullOrEmpty(cat.Color))
            {
                FindViewById<LinearLayout>(Resource.Id.ll_head).SetBackgroundColor(Android.Graphics.Color.ParseColor("#" + cat.Color));
                FindViewById<LinearLayout>(Resource.Id.ll_menu).SetBackgroundColor(Android.Graphics.Color.ParseColor("#" + cat.Color));
            }

            // Created before the item lookup, so it exists even when the screen leaves at once,
            // and OnDestroy can shut it down.
            SpeechText = new TextToSpeech(this, this);

            //Obtener los parámetros
            InfoID = Intent.GetIntExtra("InfoID", -1);

            returnToInicio = Intent.GetBooleanExtra("returnToInicio", false);

            // If the announcement is not found, the screen leaves at once, to the start screen when
            // returnToInicio asks it.
            info = Misarex.BL.Managers.InfoManager.GetInfo(InfoID);
            if (info == null)
            {
                // Returns before any view is filled or any handler is attached.
                OnBackPressed();
                return;
            }

            //Quick menu
            Button titulo = FindViewById<Button>(Resource.Id.bt_backhome);
            titulo.Text = cat.Nombre;
            titulo.Click += delegate
            {
                OnBackPressed();
            };
            Typefaces.Set(titulo, TF.BebasNeue);            

            ImageView iv_play_bando = FindViewById<ImageView>(Resource.Id.iv_play_bando);
            // Both the play icon and the type header below start read-aloud.
            iv_play_bando.Click += TTS_LeerTexto;

            //Load views
            TextView tit1 = FindViewById<TextView>(Resource.Id.tv_titulo1);
            TextView tit2 = FindViewById<TextView>(Resource.Id.tv_mensaje_subtit);
            Typefaces.Set(tit1, TF.Segoe, Android.Graphics.TypefaceStyle.Bold);
            Typefaces.Set(tit2, TF.Segoe);
            
            // Each listed category sets the first heading, which is also the first spoken heading,
            // and an icon; any other category leaves the layout's text and an empty tts_titulo1.
            switch(info.CategoriaID)
            {                
                case Misarex.Constants.IdCatBandoGeneral:
                    tit1.SetText("El Ayuntamiento informa...", TextView.BufferType.Normal);
                    tts_titulo1 = tit1.Text;
                    iv_play_bando.SetImageResource(Resource.Drawable.icon_avion);
                    break;
                case Misarex.Constants.IdCatBandoPolicia:
                    tit1.SetText("La Policía Local informa...", TextView.BufferType.Normal);
                    tts_titulo1 = tit1.Text;
                    iv_play_bando.SetImageResource(Resource.Drawable.icon_sh);
                    break;
                case Misarex.Constants.IdCatBandoDefuncion:
                    tit1.SetText("Defunción", TextView.BufferType.Normal);
                    tts_titulo1 = tit1.Text;
                    iv_play_bando.SetImageResource(Resource.Drawable.icon_corazon);
                    break;
                case Misarex.Constants.IdCatBandoAsociacion:
                    var titAsoc = "Bando de Asociación";
                    iv_play_bando.SetImageResource(Resource.Drawable.header_asociaciones);

                    // SubcategoriaID holds the ID of the association's own item; its title
                    // replaces the default heading and, when it has images, a thumbnail loaded by
                    // Picasso replaces the icon.
                    if (info.SubcategoriaID > 0)
                    {
                        //Si es una info de asociaciones
                        Misarex.BL.Info info_asoc = Misarex.BL.Managers.InfoManager.GetInfo(info.SubcategoriaID);
                        if (info_asoc != null)
                        {
                            titAsoc = info_asoc.Titulo;

                            if (info_asoc.NumImages > 0)
                            {
                                // mw and mh limit the thumbnail to 60 dp square, converted to
                                // pixels for this screen, and v passes the item's VGallery value.
                                var thumbUri = Core.Helpers.GetHost() + "/Images.ashx?id2=" + info_asoc.ID + "&id4=1&v=" + info_asoc.VGallery + "&mw=" + Helpers.dpToPx(60) + "&mh=" + Helpers.dpToPx(60);
                                Picasso.With(this)
                                    .Load(thumbUri)
                                    .Into(iv_play_bando);
                                iv_play_bando.SetScaleType(ImageView.ScaleType.FitStart);
                            }
                        }                        
                    }

                    tit1.SetText(titAsoc, TextView.BufferType.Normal);
                    tts_titulo1 = tit1.Text;
                    break;
                case Misarex.Constants.IdCatBandoComercio:
                    var titOC = "Oferta Comercio";
                    iv_play_bando.SetImageResource(Resource.Drawable.header_comercios);

                    // Same lookup as for associations: the shop's own item provides the heading
                    // and, when it has images, the thumbnail.
                    if (info.SubcategoriaID > 0)
                    {
                        //Si es una info de comercios
                        Misarex.BL.Info info_comercio = Misarex.BL.Managers.InfoManager.GetInfo(info.SubcategoriaID);

                        if (info_comercio != null)
                        {
                            titOC = info_comercio.Titulo;

                            if (info_comercio.NumImages > 0)
                            {
                                var thumbUri = Core.Helpers.GetHost() + "/Images.ashx?id2=" + info_comercio.ID + "&id4=1&v=" + info_comercio.VGallery + "&mw=" + Helpers.dpToPx(60) + "&mh=" + Helpers.dpToPx(60);
                                Picasso.With(this)
                                    .Load(thumbUri)
                                    .Into(iv_play_bando);
                                iv_play_bando.SetScaleType(ImageView.ScaleType.FitStart);
                            }
                        }
                    }

                    tit1.SetText(titOC, TextView.BufferType.Normal);
                    tts_titulo1 = tit1.Text;
                    break;
                case Misarex.Constants.IdCatBandoFarmacias:
                    tit1.SetText("Farmacias de Guardia", TextView.BufferType.Normal);
                    tts_titulo1 = tit1.Text;
                    iv_play_bando.SetImageResource(Resource.Drawable.header_farmacias);
                    break;
            }            

            // Pharmacy items never show the second title; a height of 0 hides it but keeps it in
            // the layout, and tts_titulo2 stays empty so it is not spoken.
            if (string.IsNullOrEmpty(info.Titulo) || info.CategoriaID == Misarex.Constants.IdCatBandoFarmacias)
            {
                tit2.LayoutParameters.Height = 0;
            }
            else
            {
                tit2.SetText(info.Titulo, TextView.BufferType.Normal);
                tts_titulo2 = tit2.Text;
                tit2.LayoutParameters.Height = LinearLayout.LayoutParams.WrapContent;
            }

            //Fecha
            TextView fecha = FindViewById<TextView>(Resource.Id.tv_date);
            // The escaped 'h' is a literal, so the shown date is day, short month, year and
            // 24-hour time followed by "h."; the spoken form escapes "de" the same way and spells
            // out the month.
            fecha.SetText(info.Fecha.ToString("d MMM yyyy HH:mm \\h."), TextView.BufferType.Normal);
            tts_fecha = "Bando " + info.Fecha.ToString("d \\d\\e MMMM \\d\\e yyyy, HH:mm") + " horas";

            //Noticia
            TextView tipoHeader = FindViewById<TextView>(Resource.Id.tv_bt_tipo);
            tipoHeader.Visibility = ViewStates.Visible;
            Animation animation = AnimationUtils.LoadAnimation(this, Resource.Animation.alpha);
            tipoHeader.StartAnimation(animation);
            tipoHeader.Click += TTS_LeerTexto;           
            

            //Texto            
            TextView texto = FindViewById<TextView>(Resource.Id.tv_mensaje_texto);
            // Links of every kind Linkify recognises in the text, such as web addresses, e-mail
            // addresses and phone numbers, become clickable.
            texto.AutoLinkMask = MatchOptions.All;
            texto.SetText(info.Texto, TextView.BufferType.Normal);
            tts_texto = texto.Text;

            //Typesrfaces
            Typefaces.Set(texto, TF.SegoeLight);
            Typefaces.Set(fecha, TF.SegoeLight);
            Typefaces.Set(tipoHeader, TF.SegoeLight);

            //Imagen
            ImageView imgViewUnica = FindViewById<ImageView>(Resource.Id.iv_mensaje_img);
            // Pharmacy items and items with no image hide the image view; otherwise the image is
            // requested at screen width, and the URL without a width limit is kept for zooming.
            if(info.CategoriaID != Misarex.Constants.IdCatBandoFarmacias && !string.IsNullOrEmpty(info.Imagen))
            {
                urlImagen = Core.Helpers.GetHost() + "/Images.ashx?id2=" + info.ID + "&v=" + info.VGallery + "&mw=" + this.Resources.DisplayMetrics.WidthPixels;
                var uriZoom = Core.Helpers.GetHost() + "/Images.ashx?id2=" + info.ID + "&v=" + info.VGallery;

                Picasso.With(this)
                   .Load(urlImagen).Into(imgViewUnica, new ImageLoadCallback(() =>
                   {
                       //Imagen cargada...
                       imgViewUnica.Visibility = ViewStates.Visible;
                       imgViewUnica.Tag = uriZoom;
                       imgViewUnica.Click += OnImageClick;

                       Animation animationImg = AnimationUtils.LoadAnimation(this, Resource.Animation.translate_left_to_right);
                       imgViewUnica.StartAnimation(animationImg);

                   }, () =>
                   {
                       //Error al cargar imagen..
                   }));
            }
            else
            {
                imgViewUnica.Visibility = ViewStates.Gone;
            }
            
            //Compartir
            FindViewById<ImageButton>(Resource.Id.ib_share).Click += delegate
            {
                // Sharing needs a connection; without one, an error alert is shown instead of the
                // list.
                if (Helpers.HayInternet(this))
                {
                    Android.App.AlertDialog.Builder dialogBuilder = new Android.App.AlertDialog.Builder(this);

                    dialogBuilder.SetTitle("Compartir con");
                    dialogBuilder.SetItems(CompartirItems, CompartirClicked);
                    dialogBuilder.Create();
                    dialogBuilder.Show();
                }
                else
                {
                    Helpers.Alert(this, "Error", "No hay conexión a Internet");
                }
            };

            //Favoritos
            ImageButton btnFavoritosFoot = FindViewById<ImageButton>(Resource.Id.ib_addfavorites);

            // The button icon starts from the stored favourite state.
            isFavorite = Misarex.BL.Managers.FavoritesManager.IsFavorite(info.ID);
            if (isFavorite)
            {
                btnFavoritosFoot.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.add_favoritos2));
            }
            else
            {
                btnFavoritosFoot.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.add_favoritos));
            }

            btnFavoritosFoot.Click += delegate
            {
                // The flag flips first; the icon, the store call and the toast then follow its new
                // value.
                isFavorite = !isFavorite;

                if (isFavorite)
                {
                    btnFavoritosFoot.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.add_favoritos2));

                    Misarex.BL.Managers.FavoritesManager.AddFavorite(info.ID);

                    Toast.MakeText(this, "Añadido a Favoritos", ToastLength.Short).Show();
                }
                else
                {
                    btnFavoritosFoot.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.add_favoritos));

                    Misarex.BL.Managers.FavoritesManager.RemoveFavorite(info.ID);

                    Toast.MakeText(this, "Eliminado de Favoritos", ToastLength.Short).Show();
                }
            };

            // Passes this class's local name to the base screen's header setup.
            ConfigCabecera(this.LocalClassName);

            //Leer la información seleccionada
            if (!info.Leido)
            {
              Core.Helpers.SetInfoToLeido(info);
            }           
        }

        /// <summary>
        /// Tag holds the full-size URL stored when the image loaded; it is passed to ImageZoom as
        /// the "img" extra.
        /// </summary>
        public void OnImageClick(object sender, EventArgs e)
        {
            ImageView imgView = (ImageView)sender;

            Intent imageZoomView = new Intent(this, typeof(ImageZoom));
            imageZoomView.PutExtra("img", imgView.Tag.ToString());
            this.StartActivity(imageZoomView);
        }

        private void TTS_LeerTexto(object sender, EventArgs e)
        {
            // Before the engine is ready, the tap is ignored without any message.
            if (swTTS_ok)
            {
                Helpers.Alert(this, "Escuchar Bando", "¿Desea escuchar el bando?", true, (res) =>
                {
                    if(res == Result.Ok)
                    {
                        swSomeTTSPlayed = true;

                        // Flush drops anything still queued; then the date, first heading,
                        // optional second heading and text are added in that order.
                        SpeechText.Speak(tts_fecha, QueueMode.Flush, null);
                        SpeechText.Speak(tts_titulo1, QueueMode.Add, null);
                        if (!string.IsNullOrEmpty(tts_titulo2)) { SpeechText.Speak(tts_titulo2, QueueMode.Add, null); }
                        SpeechText.Speak(tts_texto, QueueMode.Add, null);
                    }
                });
            }
        }

        public void OnInit(OperationResult status)
        {
            if (status.Equals(OperationResult.Success))
            {
                // Spanish for Spain, given as three-letter language and country codes.
                SpeechText.SetLanguage(new Locale("spa", "ESP"));
                swTTS_ok = true;
            }
        }

        private void CompartirClicked(object sender, DialogClickEventArgs e)
        {
            // e.Which is the index of the chosen row in CompartirItems.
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

        public override void OnBackPressed()
        {
            // In this case the base method is not called; a screen started with NoHistory, as from
            // the notification dialog, still leaves the back stack once the start screen covers
            // it.
            if (returnToInicio)
            {
                Intent inicio = new Intent(this, typeof(InicioScreen));
               inicio.SetFlags(ActivityFlags.ClearTop);
                StartActivity(inicio);
            }
            else
                base.OnBackPressed();
        }

        protected override void OnPause()
        {
            base.OnPause();
            if (swTTS_ok && swSomeTTSPlayed && SpeechText != null)
            {
                // Speaking a single space with Flush replaces whatever is queued or playing, which
                // stops the read-aloud; this runs only if this screen started speech.
                SpeechText.Speak(" ", QueueMode.Flush, null);
            }
        }

        protected override void OnDestroy()
        {
            // The engine bound in OnCreate is let go with the screen.
            SpeechText?.Shutdown();
            base.OnDestroy();
        }        
	}
}
