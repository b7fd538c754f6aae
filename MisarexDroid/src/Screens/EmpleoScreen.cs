/*
 * Two activities for job listings. EmpleoScreen lists the listings of one municipality, with a
 * category filter, a pull-to-refresh and a link to the website, and EmpleoInfoDetail shows a
 * single listing. On the list screen, OnCreate sets up the views, and OnResume and TipoClicked
 * both call DataBind with the current filter. DataBind fills a new adapter, shows it and applies
 * any saved scroll state. A tap on a row starts the detail screen with the row's id. The detail
 * screen loads that Info, fills its views, and offers mail, call, image zoom, sharing and a
 * favorite toggle.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;

using Misarex.BL;
using Misarex.Core;
using Misarex.BL.Managers;
using System.Collections.Generic;
using System.Linq;
using Misarex.Droid.Adapters;
using Android.Util;
using Android.Text;
using Android.Text.Util;
using Misarex.Droid.Screens.IdHelpers;

using Square.Picasso;

using AndroidX.SwipeRefreshLayout.Widget;

namespace Misarex.Droid.Screens
{
    [Activity(Label = "Ofertas de Empleo", Theme = "@android:style/Theme.NoTitleBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class EmpleoScreen  : BaseScreen
    {
        /// <summary>
        /// Language code passed to every category lookup and to the adapter on the list screen.
        /// </summary>
        protected const string lng = "es";
        #region Campos
        /// <summary>
        /// Adapter the list is showing. Item taps index into it, so DataBind replaces it only after
        /// the new one has been filled.
        /// </summary>
        protected GenericListAdapter AdInfoList;
        protected ListView InfoListView;
        protected SwipeRefreshLayout swipeRefreshLayout;
        /// <summary>
        /// Municipality read from the launching intent, or -1 when the extra is absent. It scopes
        /// both the list and the filter dialog.
        /// </summary>
        protected int MunicipioID;
        const string LIST_STATE = "listState";
        /// <summary>
        /// Scroll state waiting to be applied. It is set on restore or save, consumed by DataBind
        /// once an adapter is in place, and then cleared.
        /// </summary>
        IParcelable mListState;
        /// <summary>
        /// Restoring here only stashes the state, because the list may not have an adapter yet when
        /// this runs.
        /// </summary>
        protected override void OnRestoreInstanceState(Bundle savedInstanceState)
        {
            base.OnRestoreInstanceState(savedInstanceState);

            // Restore the ListView's state
            mListState = savedInstanceState.GetParcelable(LIST_STATE) as IParcelable;
        }
        /// <summary>
        /// Saves the ListView's own state, such as its scroll position, under LIST_STATE, but only
        /// if the list view was found.
        /// </summary>
        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            // Save ListView state @ onPause
            if (InfoListView != null) {
                mListState = InfoListView.OnSaveInstanceState();
                outState.PutParcelable(LIST_STATE, mListState);
            }
        }
        #endregion

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            MunicipioID = Intent.GetIntExtra("MunicipioID", -1);

            SetContentView(Resource.Layout.ListaInfosLayout1);

            // This category supplies the header and footer color and the back button's title. The
            // color is stored without '#', so "1A2B3C" becomes "#1A2B3C" before parsing.
            var cat = CategoriasManager.GetCategoriaInfo(lng, (int)TipoInfo.EmpleoMinutos, ((MisarexApp)Application).CodigoMuni);

            if (!string.IsNullOrEmpty(cat.Color))
            {
                // FindViewSafely can return null, so each view is checked before use.
                var header = MigrationHelpers.FindViewSafely(this, "header");
                var footer = MigrationHelpers.FindViewSafely(this, "footer");
                
                if (header != null)
                    header.SetBackgroundColor(Color.ParseColor("#" + cat.Color));
                if (footer != null)
                    footer.SetBackgroundColor(Color.ParseColor("#" + cat.Color));
            }

            // Swipe Refresh
            swipeRefreshLayout = MigrationHelpers.SetupSwipeRefreshLayout(this, "swipeRefreshLayout", OnRefreshActivated);

            // Lista principal
            InfoListView = MigrationHelpers.SetupListView(this, "lista", swipeRefreshLayout);
            if (InfoListView != null)
            {
                InfoListView.ItemClick += (object sender, AdapterView.ItemClickEventArgs e) =>
                {
                    // The tapped position is checked against the adapter's count before it is used
                    // as an index.
                    if (e.Position >= 0 && e.Position < AdInfoList.Count)
                    {
                        var item = AdInfoList[e.Position];
                        var intent = new Intent(this, typeof(EmpleoInfoDetail));
                        // The detail screen looks the listing up by "InfoID".
                        intent.PutExtra("InfoID", item.id);
                        intent.PutExtra("icoID", item.idCat);
                        StartActivity(intent);
                    }
                };
            }

            // Back button
            var btnAtras = MigrationHelpers.FindViewSafely<Button>(this, "btnAtras");
            if (btnAtras != null)
            {
                btnAtras.Text = cat.Nombre;
                // The on-screen back button goes through OnBackPressed, so it acts like the system
                // back key.
                btnAtras.Click += (sender, e) => OnBackPressed();
                Typefaces.Set(btnAtras, TF.BebasNeue, TypefaceStyle.Normal);
            }

            var btnTipo = MigrationHelpers.FindViewSafely<Button>(this, "btnTipo");
            if (btnTipo != null)
            {
                Typefaces.Set(btnTipo, TF.Segoe, TypefaceStyle.Normal);
                btnTipo.SetText("Todos", TextView.BufferType.Normal);
                btnTipo.Click += (sender, e) => {
                    var builder = new AlertDialog.Builder(this);
                    builder.SetTitle("Seleccione Tipo");
                    var tiposlist = InfoManager.GetInfosPorMuniTipoInfo(MunicipioID, (sbyte)TipoInfo.EmpleoMinutos).Select(x => x.CategoriaID).Distinct();
                    var cats = CategoriasManager.GetListaCategoriasPorCategoriaPadre(lng, (int)TipoInfo.EmpleoMinutos);
                    tipos = new Dictionary<int, string>();
                    tipos.Add(0, "Todos");
                    foreach (var tipo in tiposlist) {
                        var c = cats.FirstOrDefault(x => x.ID2 == tipo);
                        if (c != null)
                            tipos.Add(c.ID2, c.Nombre);
                    }
                    builder.SetItems(tipos.Select(x => x.Value).ToArray(), TipoClicked);
                    ad = builder.Create();
                    ad.Show();
                };
            }

            // Text anuncio
            var txtAnunciate = MigrationHelpers.FindViewSafely<TextView>(this, "txtAnunciate");
            if (txtAnunciate != null)
            {
                // OverScrollMode is set only on GingerbreadMr1 or later.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.GingerbreadMr1)
                    txtAnunciate.OverScrollMode = OverScrollMode.Never;
                // Selecting the TextView is what lets a marquee-ellipsized text scroll, if the
                // layout uses marquee.
                txtAnunciate.Selected = true;
                txtAnunciate.Click += (sender, e) => {
                    // Opens the host's "/empleo" page in whatever app handles ACTION_VIEW for that
                    // URI.
                    var uri = Android.Net.Uri.Parse(Core.Helpers.GetHost() + "/empleo");
                    var intent = new Intent(Intent.ActionView, uri);
                    StartActivity(intent);
                };
            }

            ConfigCabecera(LocalClassName);

            MigrationHelpers.LogMigration("EmpleoScreen", "OnCreate completed successfully");

        }
        /// <summary>
        /// With no internet, the spinner is just stopped. Otherwise the data is refreshed from the
        /// server, and the callback stops the spinner whatever the result. On success, the activity
        /// finishes and relaunches itself with the same Intent and no animation, so the list is
        /// rebuilt with MunicipioID kept.
        /// </summary>
        void OnRefreshActivated(object sender, EventArgs e)
        {
            if (Helpers.HayInternet(this))
            {

                UpdateManager.RefreshDataFromServer(0, Misarex.Constants.TimeoutOnline, false, "PullToRefresh", (UpdateFinishedEventArgs arg) =>
                {
                    if (swipeRefreshLayout != null)
                        swipeRefreshLayout.Refreshing = false;
                    if (arg.Success)
                    {
                        Finish();
                        StartActivity(Intent);
                        OverridePendingTransition(0, 0);
                    }
                });
            }
            else
            {
                if (swipeRefreshLayout != null)
                    swipeRefreshLayout.Refreshing = false;
            }
        }

        /// <summary>
        /// Binding on every resume reloads the list when the screen first appears and when the user
        /// returns from a detail, keeping the chosen filter.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            // Repopulate the data
            DataBind(filtro_tipo);
        }

        /// <summary>
        /// Because this is async void, no exception can reach the caller, so any failure is caught
        /// here and written to the app log. The tipo filter goes to the adapter, which does the
        /// loading in FillAdapterAsync.
        /// </summary>
        async void DataBind(int tipo)
        {
            try
            {
                var adapter = new GenericListAdapter(this, lng, MunicipioID, 0, (int)TipoInfo.EmpleoMinutos, Resource.Layout.list_item_images_empleo_chico, "", tipo, 0);

                await adapter.FillAdapterAsync();
                // Taps index the adapter the list shows, so the new one is kept once it is filled.
                AdInfoList = adapter;

                if (InfoListView != null)
                    InfoListView.Adapter = AdInfoList;

                // The saved scroll position is applied once the adapter is set, and then cleared,
                // so later resumes do not jump back to an old position.
                if (mListState != null && InfoListView != null)
                {
                    InfoListView.OnRestoreInstanceState(mListState);
                    mListState = null;
                }
                
                MigrationHelpers.LogMigration("EmpleoScreen", $"DataBind completed with tipo: {tipo}");
            }
            catch (System.Exception ex)
            {
                AppLogManager.AddLog("EmpleoScreen DataBind exception " + ex.Message + "\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// The last filter dialog shown.
        /// </summary>
        Android.App.AlertDialog ad;
        /// <summary>
        /// Maps category id to name, in the order the dialog lists them.
        /// </summary>
        Dictionary<int, string> tipos;
        /// <summary>
        /// Current filter category id, where 0 means all. It survives resumes because OnResume
        /// passes it to DataBind.
        /// </summary>
        int filtro_tipo;
        /// <summary>
        /// Maps the dialog index to a category, updates the button label and rebinds. If ElementAt
        /// throws, filtro_tipo keeps its old value, and any exception is ignored.
        /// </summary>
        private void TipoClicked(object sender, Android.Content.DialogClickEventArgs e)
        {
            try
            {
                var tipo = tipos.ElementAt(e.Which);
                filtro_tipo = tipo.Key;
                var btnTipo = MigrationHelpers.FindViewSafely<Button>(this, "btnTipo");
                if (btnTipo != null)
                {
                    btnTipo.SetText(tipo.Value, TextView.BufferType.Normal);
                }
                DataBind(filtro_tipo);
                
                MigrationHelpers.LogMigration("EmpleoScreen", $"Filter type changed to: {tipo.Value} (ID: {filtro_tipo})");
            }
            catch (Exception)
            {
            }
        }

    }

    /// <summary>
    /// Shows one listing, looked up by the "InfoID" extra. Its back behavior depends on the
    /// "returnToInicio" extra.
    /// </summary>
    [Activity(Label = "EmpleoInfoDetail", Theme = "@android:style/Theme.NoTitleBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class EmpleoInfoDetail : BaseScreen
    {
        protected ListView MenuListView;
        protected int InfoID;
        bool isFavorite;
        /// <summary>
        /// When true, back opens InicioScreen instead of returning to the previous activity.
        /// </summary>
        bool returnToInicio;
        Info info;

        /// <summary>
        /// CompartirClicked switches on these exact strings, so a new entry needs a matching case
        /// there.
        /// </summary>
        string[] CompartirItems = new string[] { "Facebook", "Twitter", "Google Plus", "Whatsapp" };

        string urlImagen = "";

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            
            SetContentView(Resource.Layout.EmpleoInfoDetailLayout);
            
            // Configurar colores de fondo
            var cat = CategoriasManager.GetCategoriaInfo("es", (int)TipoInfo.EmpleoMinutos, ((MisarexApp)Application).CodigoMuni);
            if (!string.IsNullOrEmpty(cat.Color))
            {
                FindViewById(Resource.Id.footer).SetBackgroundColor(Color.ParseColor("#" + cat.Color));
                FindViewById(Resource.Id.header).SetBackgroundColor(Color.ParseColor("#" + cat.Color));
            }
            
            InfoID = Intent.GetIntExtra("InfoID", -1);
            returnToInicio = Intent.GetBooleanExtra("returnToInicio", false);
            // InfoID is -1 when the extra is missing. If no Info is found, the screen leaves
            // through OnBackPressed and returns before any view uses info.
            info = InfoManager.GetInfo(InfoID);
            if (info == null)
            {
                OnBackPressed();
                return;
            }
            
            var btnAtras = FindViewById<Button>(Resource.Id.btnAtras);
            btnAtras.Text = cat.Nombre;
            btnAtras.Click += (sender, e) => {
                OnBackPressed();
            };
            Typefaces.Set(btnAtras, TF.BebasNeue, TypefaceStyle.Normal);

            var txtTitulo = FindViewById<TextView>(Resource.Id.txtTitulo);
            txtTitulo.SetText(info.Titulo, TextView.BufferType.Normal);
            Typefaces.Set(txtTitulo, TF.Segoe, TypefaceStyle.Normal);

            var txtDesc = FindViewById<TextView>(Resource.Id.txtDescripcion);
            Typefaces.Set(txtDesc, TF.SegoeLight, TypefaceStyle.Normal);

            var cate = FindViewById<TextView>(Resource.Id.lblCategoriaNombre);
            var catInfo = CategoriasManager.GetCategoria("es", info.CategoriaID);
            
            if (catInfo != null)
            {
                cate.SetText(catInfo.Nombre, TextView.BufferType.Normal);
            }
            else
            {
                cate.SetText("", TextView.BufferType.Normal);
            }

            Typefaces.Set(cate, TF.SegoeLight, TypefaceStyle.Normal);

            var direc = FindViewById<TextView>(Resource.Id.lblDireccion);
            direc.SetText(info.Direccion, TextView.BufferType.Normal);
            Typefaces.Set(direc, TF.Segoe, TypefaceStyle.Normal);

            txtDesc.AutoLinkMask = MatchOptions.WebUrls | MatchOptions.EmailAddresses | MatchOptions.PhoneNumbers;
            txtDesc.SetText(info.Texto, TextView.BufferType.Normal);

            var btnEmail = FindViewById<ImageButton>(Resource.Id.btnMail);
            // A listing with no email hides the mail button and sets its width to 0, so the hidden
            // button takes no space.
            if (string.IsNullOrEmpty(info.EMail))
            {
                btnEmail.Visibility = ViewStates.Invisible;
                btnEmail.LayoutParameters.Width = 0;
            }
            else
            {
                btnEmail.Click += (sender, e) => {
                    var email = new Intent(Intent.ActionSend);
                    // Intent.ExtraEmail expects an array of addresses, so the single address is
                    // wrapped in one.
                    email.PutExtra(Intent.ExtraEmail, new string[]{ info.EMail});
                    email.SetType("text/plain");
                    email.PutExtra(Intent.ExtraSubject, "Nuevo mensaje");
                    StartActivity(Intent.CreateChooser(email, "Enviar email..."));
                };
            }

            var nombre = FindViewById<TextView>(Resource.Id.lblNombre);
            var tel = FindViewById<TextView>(Resource.Id.numTelef);
            var btnTelef = FindViewById<ImageButton>(Resource.Id.btnTelef);
            // Without a phone number, the name and number are cleared and the call button is
            // hidden and collapsed.
            if (string.IsNullOrEmpty(info.Telefono))
            {
                nombre.Text = "";
                tel.Text = "";
                btnTelef.Visibility = ViewStates.Invisible;
                btnTelef.LayoutParameters.Width = 0;
            }
            else
            {
                tel.Text = info.Telefono;
                btnTelef.Click += (sender, e) => {
                    // Spaces, dots and hyphens are removed before building the tel: URI, so "91
                    // 234-56.78" becomes "tel:912345678".
                    var telUri = Android.Net.Uri.Parse("tel:" + info.Telefono.Replace(" ", "").Replace(".", "").Replace("-", ""));
                    var intentCall = new Intent(Intent.ActionView, telUri);
                    StartActivity (intentCall);
                };
            }
            Typefaces.Set(nombre, TF.SegoeLight, TypefaceStyle.Normal);

            var iv = FindViewById<ImageView>(Resource.Id.imgIcono);
            if (!string.IsNullOrEmpty(info.Imagen))
            {
                // The v parameter carries the gallery version, so a changed image gets a new URL.
                // With id 42, v 3 and a width of 1080 the query is "?id2=42&v=3&mw=1080".
                urlImagen = Core.Helpers.GetHost() + "/Images.ashx?id2=" + info.ID.ToString() + "&v=" + info.VGallery.ToString() + 
                    "&mw=" + Resources.DisplayMetrics.WidthPixels.ToString(); //envía el ancho para solicitar escalado
                Picasso.With(this).Load(urlImagen).Into(iv);

                // The zoom URL has no mw parameter. It is stored in the image's Tag, which is
                // where OnImageClick reads it.
                string imgUrl = Core.Helpers.GetHost() + "/Images.ashx?id2=" + info.ID.ToString() + "&v=" + info.VGallery.ToString();
                iv.Tag = imgUrl;
                iv.Click += OnImageClick;
            }
            else
            {
                iv.Visibility = ViewStates.Gone;
            }


            FindViewById<ImageButton>(Resource.Id.btnCompartir).Click += (sender, e) =>
            {
                // The share dialog appears only with a connection. Otherwise an alert is shown and
                // its callback does nothing.
                if (Helpers.HayInternet(this))
                {
                    var builder = new Android.App.AlertDialog.Builder(this);
                    builder.SetTitle("Compartir con");
                    builder.SetItems(CompartirItems, CompartirClicked);
                    builder.Create();
                    builder.Show();
                }
                else
                    Helpers.Alert(this, "Error", "No hay conexión a Internet", false, (Android.App.Result res) => {
                    });
            };

            var btnFavoritosFoot = FindViewById<ImageButton>(Resource.Id.btnFavoritosFooter);

            // The favorite state is read once. After that, each tap flips the local flag and
            // updates the icon and FavoritesManager together.
            isFavorite = FavoritesManager.IsFavorite(info.ID);

            if (isFavorite)
            {
                btnFavoritosFoot.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.star_f));
            }
            else
            {
                btnFavoritosFoot.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.star));

            }

            btnFavoritosFoot.Click += (sender, e) =>
            {
                isFavorite = !isFavorite;
                if (isFavorite)
                {
                    btnFavoritosFoot.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.star_f));
                    FavoritesManager.AddFavorite(info.ID);
                    Toast.MakeText(this, "Añadido a Favoritos", ToastLength.Short).Show();
                }
                else
                {
                    btnFavoritosFoot.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.star));
                    FavoritesManager.RemoveFavorite(info.ID);
                    Toast.MakeText(this, "Eliminado de Favoritos", ToastLength.Short).Show();
                }
            };

            ConfigCabecera(LocalClassName);
            
            // The listing is marked as read only if it is not already.
            if (!info.Leido)
                Core.Helpers.SetInfoToLeido(info);

        }

        /// <summary>
        /// The handler is attached only when the image exists, so the Tag is always set when this
        /// runs.
        /// </summary>
        public void OnImageClick(object sender, EventArgs e)
        {
            ImageView imgview = (ImageView)sender;
            var intent = new Intent(this, typeof(ImageZoom));
            intent.PutExtra("img", imgview.Tag.ToString());
            StartActivity(intent);
        }



        /// <summary>
        /// e.Which is an index into CompartirItems, and the chosen name selects the share helper,
        /// which receives the current info.
        /// </summary>
        private void CompartirClicked(object sender, Android.Content.DialogClickEventArgs e)
        {
            string itemCompartirSelec = CompartirItems[e.Which];
            switch (itemCompartirSelec)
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
        /// With returnToInicio, InicioScreen is started with ClearTop, which reuses an existing
        /// InicioScreen in the task and removes the activities above it. Otherwise back behaves
        /// normally.
        /// </summary>
        public override void OnBackPressed()
        {
            if (returnToInicio)
            {
                var i = new Intent(this, typeof(InicioScreen));
                i.SetFlags(ActivityFlags.ClearTop);
                StartActivity(i);
            }
            else
                base.OnBackPressed();
        }
    }
}
