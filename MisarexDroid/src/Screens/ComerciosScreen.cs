/*
 * Shows the commercial guide entries for the municipality passed in the launching intent, narrowed
 * by typed search text and by an activity type picked from a dialog. OnCreate tints the header and
 * footer, wires pull-to-refresh, list taps, the search header and the type button, and makes the
 * advert text open a web page. OnResume and both filters end in DataBind, which builds and fills a
 * fresh GenericListAdapter from filtro and filtro_tipo and attaches it. Text changes go through a
 * one-second Handler delay, while a type choice reloads at once. The dialog's item order and the
 * tipos dictionary must stay aligned, because TipoClicked maps the chosen index back through it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using AndroidX.SwipeRefreshLayout.Widget;
using Android.Views;
using Android.Widget;
using Misarex.BL.Managers;
using Android.Content.PM;
using Misarex.BL;
using Android.Net;
using Misarex.Droid.Screens;
using Misarex.Droid.Adapters;
using Misarex.Droid.Screens.IdHelpers;

namespace Misarex.Droid.Screens
{
    [Activity(Label = "Comercios", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@android:style/Theme.NoTitleBar")]
    public class ComerciosScreen : BaseScreen
    {
        /// <summary>
        /// Language code used for the category lookups and for every adapter built in DataBind.
        /// </summary>
        protected const string lng = "es";

        /// <summary>
        /// The adapter the list shows; DataBind replaces it, and taps are resolved against it.
        /// </summary>
        protected GenericListAdapter AdInfoList;
        protected ListView InfoListView;
        protected SwipeRefreshLayout swipeRefreshLayout;
        /// <summary>
        /// Holds -1 when the launching intent carries no "MunicipioID" extra.
        /// </summary>
        protected int MunicipioID;

        private AlertDialog ad;
        /// <summary>
        /// Rebuilt each time the type button is pressed; the order of its entries is the order of
        /// the dialog items.
        /// </summary>
        private Dictionary<int, string> tipos;
        private int filtro_tipo = 0;

        /// <summary>
        /// Used only to delay and cancel search reloads triggered by typing.
        /// </summary>
        private Handler handler;
        private const int TRIGGER_SERACH = 1;
        private const long SEARCH_TRIGGER_DELAY_IN_MS = 1000L;
        /// <summary>
        /// Set on the first text change and never cleared, so later DataBind calls reopen the
        /// keyboard.
        /// </summary>
        private bool focusFiltro;
        protected EditText txtTexto;
        private const string LIST_STATE = "listState";
        /// <summary>
        /// List state saved by the activity that is waiting for the next DataBind to apply it.
        /// </summary>
        private IParcelable mListState;

        protected override void OnRestoreInstanceState(Bundle savedInstanceState)
        {
            base.OnRestoreInstanceState(savedInstanceState);
            // Null when no state was saved under this key, in which case nothing is restored.
            mListState = savedInstanceState.GetParcelable(LIST_STATE) as Android.OS.IParcelable;
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            if (InfoListView != null)
            {
                mListState = InfoListView.OnSaveInstanceState();
                outState.PutParcelable(LIST_STATE, mListState);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Created before SetupSearchHeader, because the search box posts messages to it.
            handler = new MyHandler(this);
            MunicipioID = Intent.GetIntExtra("MunicipioID", -1);
            SetContentView(Resource.Layout.ComerciosScreen);

            // Category record for the commercial guide, supplying the header color and the back
            // button label.
            CategoriaInfo catinfo = CategoriasManager.GetCategoriaInfo(lng, Misarex.Constants.IdCatGuiaComercial, ((MisarexApp)this.Application).CodigoMuni);

            // The stored color lacks the '#' prefix that ParseColor needs, so one is added.
            if (!string.IsNullOrEmpty(catinfo.Color))
            {
                var header = MigrationHelpers.FindViewSafely(this, "header");
                var footer = MigrationHelpers.FindViewSafely(this, "footer");
                if (header != null)
                    header.SetBackgroundColor(Color.ParseColor("#" + catinfo.Color));
                if (footer != null)
                    footer.SetBackgroundColor(Color.ParseColor("#" + catinfo.Color));
            }

            swipeRefreshLayout = MigrationHelpers.SetupSwipeRefreshLayout(this, "swipeRefreshLayout", OnRefreshActivated);
            // The list is looked up through the refresh layout, so the refresh layout must be set
            // up first.
            InfoListView = MigrationHelpers.SetupListView(this, "lista", swipeRefreshLayout);

            if (InfoListView != null)
            {
                InfoListView.ItemClick += (sender, e) =>
                {
                    // With the search header added the count is 1, so tapped position 3 maps to
                    // adapter index 2.
                    var headerCount = InfoListView.HeaderViewsCount > 0 ? InfoListView.HeaderViewsCount : 0;
                    var index = e.Position - headerCount;

                    // Skips header and footer rows, whose positions fall outside the adapter.
                    if (index >= 0 && index < AdInfoList.Count)
                    {
                        InfoMini infomini = AdInfoList[index];

                        Intent intent = new Intent(this, typeof(ComerciosInfoDetail));
                        intent.PutExtra("MunicipioID", infomini.idMuni);
                        intent.PutExtra("InfoID", infomini.id);
                        StartActivity(intent);
                    }
                };
            }

            // Runs after InfoListView is set so the header can be attached to it.
            SetupSearchHeader();

            Button btnAtras = MigrationHelpers.FindViewSafely<Button>(this, "btnAtras");
            if (btnAtras != null)
            {
                btnAtras.Text = catinfo.Nombre;
                btnAtras.Click += delegate
                {
                    OnBackPressed();
                };
                Typefaces.Set(btnAtras, TF.BebasNeue, TypefaceStyle.Normal);
            }

            Button btnTipo = MigrationHelpers.FindViewSafely<Button>(this, "btnTipo");
            if (btnTipo != null)
            {
                Typefaces.Set(btnTipo, TF.Segoe, TypefaceStyle.Normal);
                // Matches the initial filtro_tipo of 0, which means no type filter.
                btnTipo.SetText("Todos", TextView.BufferType.Normal);
                btnTipo.Click += delegate
                {
                    AlertDialog.Builder builder = new AlertDialog.Builder(this);
                    builder.SetTitle("Seleccione Actividad");

                    // Collects the distinct category IDs that have at least one entry in this
                    // municipality, so the dialog offers only types with results.
                    var ids = InfoManager.GetInfosPorMuniTipoInfo(MunicipioID, Misarex.Constants.IdCatGuiaComercial).Select(x => x.CategoriaID).Distinct();
                    // Subcategories of the commercial guide, sorted by name, which sets the order
                    // of the dialog items.
                    var categorias = CategoriasManager.GetListaCategoriasPorCategoriaPadre(lng, Misarex.Constants.IdCatGuiaComercial).OrderBy(x => x.Nombre);

                    tipos = new Dictionary<int, string>();
                    // Key 0 is inserted first, so the first dialog item always clears the type
                    // filter.
                    tipos.Add(0, " Todos");
                    Categoria cotros = null;

                    foreach (Categoria cat in categorias)
                    {
                        if (ids.Contains(cat.ID2))
                        {
                            // Compared in lower case, so a category named "Otros" in any casing is
                            // held back rather than added in sorted order.
                            if (cat.Nombre.ToLower() == "otros")
                            {
                                cotros = cat;
                                continue;
                            }
                            // Dictionary.Add throws on a duplicate ID2, so each category ID must
                            // appear only once in categorias.
                            tipos.Add(cat.ID2, cat.Nombre);
                        }
                    }
                    if (cotros != null)
                        tipos.Add(cotros.ID2, cotros.Nombre);

                    // The item labels follow the dictionary's enumeration order, which TipoClicked
                    // relies on when it maps the clicked index back to a key.
                    builder.SetItems(tipos.Select(x => x.Value).ToArray(), TipoClicked);
                    ad = builder.Create();
                    ad.Show();
                };
            }

            TextView txtAd = MigrationHelpers.FindViewSafely<TextView>(this, "txtAnunciate");
            if (txtAd != null)
            {
                if (Build.VERSION.SdkInt >= BuildVersionCodes.GingerbreadMr1)
                {
                    txtAd.OverScrollMode = OverScrollMode.Never;
                }
                txtAd.Selected = true;
                txtAd.Click += delegate
                {
                    // Opens the host's "/comercios" page in whatever app handles a view intent for
                    // that address.
                    Android.Net.Uri uri = Android.Net.Uri.Parse(Core.Helpers.GetHost() + "/comercios");
                    Intent intent = new Intent(Intent.ActionView, uri);
                    StartActivity(intent);
                };
            }

            // Configures the shared header using this activity's class name.
            ConfigCabecera(this.LocalClassName);
            
            MigrationHelpers.LogMigration("ComerciosScreen", "OnCreate completed successfully");
        }

        private void SetupSearchHeader()
        {
            try
            {
                View header = View.Inflate(this, Resource.Layout.search_header, null);
                txtTexto = header.FindViewById<EditText>(Resource.Id.txtTexto);

                if (txtTexto != null)
                {
                    txtTexto.TextChanged += (sender, e) =>
                    {
                        focusFiltro = true;
                        handler.RemoveMessages(TRIGGER_SERACH);
                        filtro = e.Text.ToString();
                        handler.SendEmptyMessageDelayed(TRIGGER_SERACH, SEARCH_TRIGGER_DELAY_IN_MS);
                    };
                }

                if (InfoListView != null)
                {
                    InfoListView.AddHeaderView(header, null, false);
                }
                
                MigrationHelpers.LogMigration("ComerciosScreen", "Search header configured successfully");
            }
            catch (Exception)
            {
            }
        }

        private void OnRefreshActivated(object sender, EventArgs e)
        {
            // Without a connection nothing is requested and the spinner is simply stopped.
            if (Helpers.HayInternet(this))
            {
                // The callback clears the
                // spinner whatever the outcome.
                UpdateManager.RefreshDataFromServer(0, Misarex.Constants.TimeoutOnline, false, "PullToRefresh",
                    (arg) =>
                {
                    if (swipeRefreshLayout != null)
                        swipeRefreshLayout.Refreshing = false;

                    if (arg.Success)
                    {
                        // A successful refresh restarts the screen with the same intent and no
                        // animation, so it reloads from the new data.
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

        protected override void OnDestroy()
        {
            // A search still waiting for its delay is dropped with the screen.
            handler.RemoveMessages(TRIGGER_SERACH);
            base.OnDestroy();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Runs on every resume, including the first after OnCreate.
            DataBind();
        }

        private async void DataBind()
        {
            try
            {
                // Builds a new adapter from both the search text and the selected type key.
                var adapter = new GenericListAdapter(this, lng, MunicipioID, 0, Misarex.Constants.IdCatGuiaComercial, Resource.Layout.list_item_images_comercios, filtro, filtro_tipo, 0);
                await adapter.FillAdapterAsync();
                // Taps index the adapter the list shows, so the new one is kept once it is filled.
                AdInfoList = adapter;
                
                if (InfoListView != null)
                {
                    InfoListView.Adapter = AdInfoList;
                }
                // The saved state is applied once the new adapter is attached, then dropped so
                // later reloads do not reuse it.
                if (mListState != null && InfoListView != null)
                {
                    InfoListView.OnRestoreInstanceState(mListState);
                    mListState = null;
                }

                // Reopens the keyboard after a search-driven reload so typing can continue.
                if (focusFiltro && txtTexto != null)
                {
                    Helpers.ShowKeyboard(txtTexto, this);
                }
                
                MigrationHelpers.LogMigration("ComerciosScreen", $"DataBind completed with filter: '{filtro}', tipo: {filtro_tipo}");
            }
            catch (Exception ex)
            {
                AppLogManager.AddLog("ComerciosScreen DataBind exception " + ex.Message + "\n" + ex.StackTrace);
            }
        }

        private void TipoClicked(object sender, DialogClickEventArgs e)
        {
            try
            {
                var item = tipos.ElementAt(e.Which);
                filtro_tipo = item.Key;
                
                // The button is looked up again rather than kept in a field.
                Button btnTipo = MigrationHelpers.FindViewSafely<Button>(this, "btnTipo");
                if (btnTipo != null)
                {
                    btnTipo.SetText(item.Value, TextView.BufferType.Normal);
                }
                
                // A type choice reloads at once, without the delay used for typed text.
                DataBind();
                
                MigrationHelpers.LogMigration("ComerciosScreen", $"Filter type changed to: {item.Value} (ID: {filtro_tipo})");
            }
            catch (Exception)
            {
            }
        }

        private string filtro = string.Empty;

        /// <summary>
        /// Holds a reference to the screen so a delayed search message can call its DataBind.
        /// </summary>
        public class MyHandler : Handler
        {
            private readonly ComerciosScreen screen;
            public MyHandler(ComerciosScreen screen)
            {
                this.screen = screen;
            }

            public override void HandleMessage(Message msg)
            {
                if (msg.What == TRIGGER_SERACH)
                {
                    screen.DataBind();
                }
            }
        }
    }
}
