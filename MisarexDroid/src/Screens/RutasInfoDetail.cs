/*
 * Shows one route record, picked by the "InfoID" extra. It tints the header and menu with the
 * routes category colour, shows the record's numbered images as either a single picture or a
 * horizontal gallery, fills the title, type, difficulty and body text, and wires buttons for map
 * directions, sharing and favorites. OnCreate does all setup and keeps the record in info, which
 * the share, map and image-click handlers read later. OnBackPressed chooses between normal back
 * navigation and reopening InicioScreen, depending on an extra from the caller, and the
 * missing-record path in OnCreate also goes through it.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Locations;
using Square.Picasso;
using System;
using System.Collections.Generic;
using Misarex.BL.Managers;
using Misarex.BL;
using Misarex.Core;
using Misarex.Droid.Screens;
using Android.Text.Util;

namespace Misarex.Droid.Screens
{
    [Activity(Label = "RutasInfoDetail", Theme = "@android:style/Theme.NoTitleBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class RutasInfoDetail : BaseScreen
    {
        #region vars
        protected ListView MenuListView = null;
        protected int InfoID;
        /// <summary>
        /// Mirrors the favorites store for this record. It is read once in OnCreate and flipped on
        /// every tap before the store is updated, so the icon and the store change together.
        /// </summary>
        private bool isFavorite;
        /// <summary>
        /// Set from the "returnToInicio" extra and false when it is absent. When true, back
        /// navigation starts InicioScreen instead of popping this activity.
        /// </summary>
        private bool returnToInicio = false;
        /// <summary>
        /// Width-limited URL of the first image. It is set only when the record has at least one
        /// image and stays empty otherwise.
        /// </summary>
        private string urlImagen = "";

        /// <summary>
        /// Order matters: RutaListClicked maps index 0 to walking, index 2 to transit and any other
        /// index to driving, so reordering these labels changes which travel mode each one
        /// requests.
        /// </summary>
        private string[] RutaItems = new string[] { "A Pie", "En Coche", "En Transporte Público" };
        /// <summary>
        /// CompartirClicked switches on the label text found at the tapped index, so each entry
        /// must match one of its case strings exactly or the tap does nothing.
        /// </summary>
        private string[] CompartirItems = new string[] { "Facebook", "Twitter", "Google Plus", "Whatsapp" };
        /// <summary>
        /// The record shown on this screen, loaded in OnCreate. The share, map and image handlers
        /// all dereference it.
        /// </summary>
        Info info = null;
        #endregion

        #region Life
        protected override void OnCreate (Bundle bundle)
        {
            base.OnCreate (bundle);
            SetContentView(Resource.Layout.RutasInfoDetail);

            // Colour and name come from the routes category for the app's current municipality
            // code, looked up in Spanish. An empty colour leaves the layout's default backgrounds.
            Misarex.BL.CategoriaInfo catinfo = CategoriasManager.GetCategoriaInfo("es", (sbyte)TipoInfo.Rutas, ((MisarexApp)this.Application).CodigoMuni);
            if (!string.IsNullOrEmpty(catinfo.Color))
            {
                // The stored colour has no leading '#', so one is added before parsing.
                // Color.ParseColor throws on a malformed value.
                this.FindViewById(Resource.Id.cabecera).SetBackgroundColor(Color.ParseColor("#" + catinfo.Color));
                this.FindViewById(Resource.Id.menuPrincipal).SetBackgroundColor(Color.ParseColor("#" + catinfo.Color));
            }

            // The extra defaults to -1 when missing, and GetInfo then decides whether any record
            // matches.
            InfoID = this.Intent.GetIntExtra("InfoID", -1);
            returnToInicio = this.Intent.GetBooleanExtra("returnToInicio", false);
            info = InfoManager.GetInfo(InfoID);
            // Without a record nothing below can be filled, so the screen navigates back at once
            // and the return skips all view setup.
            if (info == null)
            {
                this.OnBackPressed();
                return;
            }

            Button btnAtras = this.FindViewById<Button>(Resource.Id.btnAtras);
            btnAtras.Text = catinfo.Nombre;
            btnAtras.Click += delegate
            {
                this.OnBackPressed();
            };
            Typefaces.Set(btnAtras, TF.BebasNeue);

            ImageView ivImage = this.FindViewById<ImageView>(Resource.Id.ivImage);
            HorizontalScrollView scrCoverflow = this.FindViewById<HorizontalScrollView>(Resource.Id.scrCoverflow);
            LinearLayout gallery = this.FindViewById<LinearLayout>(Resource.Id.gallery);
            // There are three layouts. Several images fill the horizontal gallery and hide the
            // single image view. One image goes into the single view and hides the gallery. No
            // images hides both.
            if (info.NumImages > 0)
            {
                if (info.NumImages > 1)
                {
                    List<ImageView> lstImages = new List<ImageView>();

                    // Image indexes are 1-based: for NumImages = 3 the loop requests id4=1, 2 and
                    // 3.
                    for (int i = 1; i <= info.NumImages; i++)
                    {
                        DynWidthImageView ivGalleryImage = new DynWidthImageView(this);
                        ivGalleryImage.SetAdjustViewBounds(true);
                        ivGalleryImage.Click += OnImageClick;
                        // The display URL carries the screen width in pixels as mw, while the zoom
                        // URL below leaves it out. Both carry VGallery as v.
                        string url = Misarex.Core.Helpers.GetHost() + "/Images.ashx?id2=" + info.ID.ToString() + "&id4=" + i.ToString() + "&v=" + info.VGallery.ToString() + "&mw="+ this.Resources.DisplayMetrics.WidthPixels.ToString();
                        Picasso.With(this).Load(url).Into(ivGalleryImage);
                        string urlZoom = Misarex.Core.Helpers.GetHost() + "/Images.ashx?id2=" + info.ID.ToString() + "&id4=" + i.ToString() + "&v=" + info.VGallery.ToString();
                        // Tag holds the URL without the width parameter, and OnImageClick passes
                        // it to ImageZoom.
                        ivGalleryImage.Tag = urlZoom;
                        lstImages.Add(ivGalleryImage);

                        // The first gallery image's URL becomes urlImagen, the same URL the
                        // single-image branch stores.
                        if (i == 1)
                        {
                            urlImagen = url;
                        }
                    }
                    foreach (ImageView iv in lstImages)
                    {
                        gallery.AddView(iv);
                        // A view 1 pixel wide and full height is added after each image as a
                        // separator, including after the last one.
                        View divider = new View(this)
                        {
                            LayoutParameters = new ViewGroup.LayoutParams(1, ViewGroup.LayoutParams.MatchParent)
                        };
                        gallery.AddView(divider);

                    }
                    ivImage.Visibility = ViewStates.Gone;
                }
                else
                {
                    // Uses the same URL scheme as the gallery, with id4 fixed at 1.
                    urlImagen = Misarex.Core.Helpers.GetHost() + "/Images.ashx?id2=" + info.ID.ToString() + "&id4=1&v=" + info.VGallery.ToString() + "&mw=" + this.Resources.DisplayMetrics.WidthPixels.ToString();
                    Picasso.With(this).Load(urlImagen).Into(ivImage);
                    string urlZoom = Misarex.Core.Helpers.GetHost() + "/Images.ashx?id2=" + info.ID.ToString() + "&id4=1&v=" + info.VGallery.ToString();
                    ivImage.Tag = urlZoom;
                    ivImage.Click += OnImageClick;
                    scrCoverflow.Visibility = ViewStates.Gone;
                }
            }
            else
            {
                ivImage.Visibility = ViewStates.Gone;
                scrCoverflow.Visibility = ViewStates.Gone;
            }

            TextView txtTitulo = this.FindViewById<TextView>(Resource.Id.txtTitulo);
            txtTitulo.SetText(info.Titulo, TextView.BufferType.Normal);
            Typefaces.Set(txtTitulo, TF.Segoe);

            TextView txtTexto = this.FindViewById<TextView>(Resource.Id.txtTexto);
            Typefaces.Set(txtTexto, TF.SegoeLight);

            TextView txtTipo = this.FindViewById<TextView>(Resource.Id.txtTipo);

            // Type comes from CategoriaID and difficulty from SubcategoriaID. A category that is
            // not found shows an empty label instead of failing.
            Categoria categoria = CategoriasManager.GetCategoria("es", info.CategoriaID);

            if (categoria != null)
            {
                txtTipo.SetText(categoria.Nombre, TextView.BufferType.Normal);
            }
            else
            {
                txtTipo.SetText("", TextView.BufferType.Normal);
            }
            Typefaces.Set(txtTipo, TF.SegoeLight);
            Typefaces.Set(this.FindViewById<TextView>(Resource.Id.txtTipoDificultad), TF.Segoe);

            TextView txtDificultad = this.FindViewById<TextView>(Resource.Id.txtDificultad);
            Categoria catdificultad = CategoriasManager.GetCategoria("es", info.SubcategoriaID);

            if (catdificultad != null)
            {
                txtDificultad.SetText(catdificultad.Nombre, TextView.BufferType.Normal);
            }
            else
            {
                txtDificultad.SetText("", TextView.BufferType.Normal);
            }
            Typefaces.Set(txtDificultad, TF.SegoeLight);
            Typefaces.Set(this.FindViewById<TextView>(Resource.Id.txtTipDificultad), TF.Segoe);

            // Set before the text is assigned, so web addresses, email addresses and phone numbers
            // in the body become tappable links.
            txtTexto.AutoLinkMask = MatchOptions.WebUrls | MatchOptions.EmailAddresses | MatchOptions.PhoneNumbers;

            txtTexto.SetText(info.Texto, TextView.BufferType.Normal);

            // Boton Mi Ruta
            ImageButton btnMiRuta = this.FindViewById<ImageButton>(Resource.Id.btnMiRuta);

            // Routing needs both coordinates. Without them the button is made invisible and its
            // width set to 0, so it also takes no horizontal space.
            if (string.IsNullOrEmpty(info.LatGps) || string.IsNullOrEmpty(info.LngGps))
            {
                btnMiRuta.Visibility = ViewStates.Invisible;
                btnMiRuta.LayoutParameters.Width = 0;
            }
            else
            {
                btnMiRuta.Click += delegate
                {
                    var builder = new Android.App.AlertDialog.Builder(this);
                    builder.SetTitle("Trazar ruta en mapa");

                    builder.SetItems(RutaItems, this.RutaListClicked);
                    var dialog = builder.Create();

                    dialog.Show();
                };
            }

            // Boton Compartir
            ImageButton btnCompartir = this.FindViewById<ImageButton>(Resource.Id.btnCompartir);
            btnCompartir.Click += delegate
            {
                // The share dialog opens only when HayInternet reports a connection. Otherwise an
                // error alert is shown and nothing is shared.
                if (Helpers.HayInternet(this))
                {
                    var builder = new Android.App.AlertDialog.Builder(this);
                    builder.SetTitle("Compartir con");
                    builder.SetItems(CompartirItems, this.CompartirClicked);
                    builder.Create();
                    builder.Show();
                }
                else
                {
                    Helpers.Alert(this, "Error", "No hay conexión a Internet", false, (res) => { });
                }
            };

            // Boton Favoritos
            ImageButton btnFavoritosFoot = this.FindViewById<ImageButton>(Resource.Id.btnFavoritosFoot);
            // The initial icon reflects the stored favorite state at creation time.
            isFavorite = FavoritesManager.IsFavorite(info.ID);
            if (isFavorite)
            {
                btnFavoritosFoot.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.fav_on));
            }
            else
            {
                btnFavoritosFoot.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.fav_off));
            }

            btnFavoritosFoot.Click += delegate
            {
                // The flag flips first, then the icon and the store follow the new value: a record
                // that was not a favorite becomes one on the first tap.
                isFavorite = !isFavorite;
                if (isFavorite)
                {
                    btnFavoritosFoot.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.fav_on));
                    FavoritesManager.AddFavorite(info.ID);

                    Toast.MakeText(this, "Añadido a Favoritos", ToastLength.Short).Show();
                }
                else
                {
                    btnFavoritosFoot.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.fav_off));
                    FavoritesManager.RemoveFavorite(info.ID);

                    Toast.MakeText(this, "Eliminado de Favoritos", ToastLength.Short).Show();
                }
            
            };

            // Passes the activity's class name to the header setup inherited from BaseScreen.
            ConfigCabecera(this.LocalClassName);

            // Opening the detail marks the record as read, but only when it is not read already.
            if (!info.Leido)
            {
                Misarex.Core.Helpers.SetInfoToLeido (info);
            }
        }
        #endregion

        #region Compartir
        private void CompartirClicked(object sender, DialogClickEventArgs e)
        {
            // e.Which indexes CompartirItems, so the chosen label selects the network, and each
            // helper receives the shown record.
            switch (this.CompartirItems[e.Which])
            {
                case "Facebook":
                    Helpers.PublicarEnFacebook(info,this);
                    break;
                case "Twitter":
                    Helpers.PublicarEnTwitter(info,this);
                    break;
                case "Google Plus":
                    Helpers.PublicarEnGooglePlus(info,this);
                    break;
                case "Whatsapp":
                    Helpers.PublicarEnWhatsApp(info,this);
                    break;
            }
        }
        #endregion

        #region Mapa
        /// <summary>
        /// Builds a Google Maps directions URL to the record's coordinates and opens it in the Maps
        /// app, named by its explicit package and class.
        /// </summary>
        private void RutaListClicked(object sender, DialogClickEventArgs e)
        {
            // saddr stays empty, so the URL names only the destination.
            string saddr = string.Empty;

            string dirflg = string.Empty;
            // dirflg follows the position in RutaItems: 0 "A Pie" gives "w", 2 "En Transporte
            // Público" gives "r", and 1 "En Coche" falls to the default "d".
            switch (e.Which)
            {
                case 0:
                    dirflg = "w";
                    break;
                case 2:
                    dirflg = "r";
                    break;
                default:
                    dirflg = "d";
                    break;

            }
            Android.Net.Uri gmmIntentUri = Android.Net.Uri.Parse("https://maps.google.com/maps?saddr=" + saddr + "&daddr=" + info.LatGps + "," + info.LngGps + "&dirflg=" + dirflg + "&sensor=true");
            Intent mapIntent = new Intent(Intent.ActionView, gmmIntentUri);
            mapIntent.AddFlags (Android.Content.ActivityFlags.NewTask);
            mapIntent.AddCategory(Intent.CategoryLauncher);
            // The explicit class name targets the Maps activity directly. StartActivity throws
            // ActivityNotFoundException when that activity is not installed.
            mapIntent.SetClassName("com.google.android.apps.maps", "com.google.android.maps.MapsActivity");

            this.StartActivity(mapIntent);
        }
        #endregion

        #region Gallery
        /// <summary>
        /// Opens ImageZoom with the URL stored in the tapped view's Tag. Both the single image and
        /// every gallery image register this handler, so it is only reached when the record has
        /// images.
        /// </summary>
        public void OnImageClick (object sender, System.EventArgs e)
        {
            if (info.NumImages == 1)
            {
                ImageView iv = (ImageView)sender;
                Intent ZoomImagenPopUp = new Intent(this,typeof(ImageZoom));
                ZoomImagenPopUp.PutExtra("img",iv.Tag.ToString());

                this.StartActivity(ZoomImagenPopUp);
            }
            else if (info.NumImages > 1)
            {
                ImageView iv = (ImageView)sender;
                Intent ZoomImagenPopUp = new Intent(this,typeof(ImageZoom));
                ZoomImagenPopUp.PutExtra("img",iv.Tag.ToString());

                this.StartActivity(ZoomImagenPopUp);
            }
        }
        #endregion
        /// <summary>
        /// With returnToInicio set, InicioScreen is started with ClearTop, which removes activities
        /// above an existing InicioScreen in the task. Otherwise normal back navigation applies.
        /// The header back button and the missing-record path both end here.
        /// </summary>
        public override void OnBackPressed ()
        {
            if (returnToInicio)
            {
                Intent retorno = new Intent(this, typeof(InicioScreen));
                retorno.SetFlags(Android.Content.ActivityFlags.ClearTop);
                this.StartActivity(retorno);
            }
            else
            {
                base.OnBackPressed();
            }
        }
    }
}
