/*
 * Shows a list of entries from one category for the municipality passed in the launching intent,
 * narrowed by typed search text. OnCreate reads the intent, tints the header and footer with the
 * category color, and wires pull-to-refresh, list taps and a search header. OnResume calls
 * DataBind, which builds a fresh GenericListAdapter from the current filter text, fills it and
 * attaches it. Each keystroke cancels any pending search message and posts a new one delayed by
 * one second, so a burst of typing leads to a single DataBind through MyHandler. Saved list state
 * waits in mListState until the next DataBind applies it.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using AndroidX.SwipeRefreshLayout.Widget;
using Android.Views;
using Android.Widget;
using Misarex.BL;
using Misarex.BL.Managers;
using Android.Content.PM;
using Misarex.Droid.Screens;
using Misarex.Droid.Adapters;
using Misarex.Droid.Screens.IdHelpers;

namespace Misarex.Droid.Screens
{
    [Activity(Label = "Asociaciones", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@android:style/Theme.NoTitleBar")]
    public class AsociacionesScreen : BaseScreen
    {
        /// <summary>
        /// Language code passed both to the category lookup and to every adapter built in DataBind.
        /// </summary>
        protected const string lng = "es";

        /// <summary>
        /// The adapter currently attached to the list; DataBind replaces it, and the tap handler
        /// maps a tapped row back to an entry through it.
        /// </summary>
        protected GenericListAdapter AdInfoList;
        protected ListView InfoListView;
        protected SwipeRefreshLayout swipeRefreshLayout;
        /// <summary>
        /// Holds -1 when the launching intent carries no "MunicipioID" extra.
        /// </summary>
        protected int MunicipioID;

        /// <summary>
        /// Used only to delay and cancel search reloads; TRIGGER_SERACH is the message code it
        /// posts and MyHandler checks.
        /// </summary>
        private Handler handler;
        private const int TRIGGER_SERACH = 1;
        private const long SEARCH_TRIGGER_DELAY_IN_MS = 1000L;
        /// <summary>
        /// Set on the first text change and not cleared anywhere, so from then on every DataBind
        /// reopens the keyboard on the search box.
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
            // Yields null when the bundle has no entry under this key, in which case DataBind
            // restores nothing.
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
            // Must exist before SetupSearchHeader, because the search box's TextChanged handler
            // posts messages to it.
            handler = new MyHandler(this);
            MunicipioID = Intent.GetIntExtra("MunicipioID", -1);
            SetContentView(Resource.Layout.AsociacionesScreen);

            // The category record supplies both the header color and the back button's label.
            CategoriaInfo catinfo = CategoriasManager.GetCategoriaInfo(lng, Misarex.Constants.IdCatAsociaciones, ((MisarexApp)this.Application).CodigoMuni);

            // The stored color has no leading '#', so one is prepended before ParseColor.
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
            // The list is looked up through the refresh layout, so the refresh layout has to be
            // set up first.
            InfoListView = MigrationHelpers.SetupListView(this, "lista", swipeRefreshLayout);

            if (InfoListView != null)
            {
                InfoListView.ItemClick += (sender, e) =>
                {
                    // Positions include header rows; with the search header added the count is 1,
                    // so tapped position 1 becomes adapter index 0.
                    var headerCount = InfoListView.HeaderViewsCount > 0 ? InfoListView.HeaderViewsCount : 0;
                    var index = e.Position - headerCount;

                    // Rejects taps on header or footer rows, whose positions fall outside the
                    // adapter's range.
                    if (index >= 0 && index < AdInfoList.Count)
                    {
                        InfoMini infomini = AdInfoList[index];

                        Intent intent = new Intent(this, typeof(AsociacionesInfoDetail));
                        intent.PutExtra("MunicipioID", infomini.idMuni);
                        intent.PutExtra("InfoID", infomini.id);
                        StartActivity(intent);
                    }
                };
            }

            // Runs after InfoListView is assigned so the header can be attached to it.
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

            TextView txtAd = MigrationHelpers.FindViewSafely<TextView>(this, "txtAnunciate");
            if (txtAd != null)
            {
                // OverScrollMode is only set on API level 10 (Gingerbread MR1) and above.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.GingerbreadMr1)
                {
                    txtAd.OverScrollMode = OverScrollMode.Never;
                }
                txtAd.Selected = true;
            }

            ConfigCabecera(this.LocalClassName);
            
            MigrationHelpers.LogMigration("AsociacionesScreen", "OnCreate completed successfully");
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
                        // The text is stored now but only read when the delayed message fires and
                        // DataBind runs.
                        filtro = e.Text.ToString();
                        handler.SendEmptyMessageDelayed(TRIGGER_SERACH, SEARCH_TRIGGER_DELAY_IN_MS);
                    };
                }

                if (InfoListView != null)
                {
                    // Passing false for isSelectable keeps the search header from acting as a
                    // selectable row.
                    InfoListView.AddHeaderView(header, null, false);
                }
                
                MigrationHelpers.LogMigration("AsociacionesScreen", "Search header configured successfully");
            }
            catch (Exception)
            {
            }
        }

        private void OnRefreshActivated(object sender, EventArgs e)
        {
            // Without a connection no request is made and the spinner is simply stopped.
            if (Helpers.HayInternet(this))
            {
                // The callback clears the
                // spinner whether or not the refresh succeeds.
                UpdateManager.RefreshDataFromServer(0, Misarex.Constants.TimeoutOnline, false, "PullToRefresh",
                    (arg) =>
                {
                    if (swipeRefreshLayout != null)
                        swipeRefreshLayout.Refreshing = false;

                    if (arg.Success)
                    {
                        // Restarting with the same intent, with no transition animation, rebuilds
                        // the screen from the refreshed data.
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
            // Runs on every resume, including the first one after OnCreate, so the list is always
            // rebuilt on return to the screen.
            DataBind();
        }

        private async void DataBind()
        {
            try
            {
                // Each call builds a new adapter from the filter text as it stands now; on the
                // first load filtro is still empty.
                var adapter = new GenericListAdapter(this, lng, MunicipioID, 0, Misarex.Constants.IdCatAsociaciones, Resource.Layout.list_item_images_asoc, filtro, 0, 0);
                await adapter.FillAdapterAsync();
                // Taps index the adapter the list shows, so the new one is kept once it is filled.
                AdInfoList = adapter;
                
                if (InfoListView != null)
                {
                    InfoListView.Adapter = AdInfoList;
                }
                // The saved state is applied once the new adapter is attached.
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
                
                MigrationHelpers.LogMigration("AsociacionesScreen", $"DataBind completed with filter: '{filtro}'");
            }
            catch (Exception ex)
            {
                // Failures while loading are logged, and the previously attached adapter stays in
                // place.
                AppLogManager.AddLog("AsociacionesScreen DataBind exception " + ex.Message + "\n" + ex.StackTrace);
            }
        }

        private string filtro = string.Empty;

        /// <summary>
        /// Holds a reference to the screen so a delayed search message can call its DataBind.
        /// </summary>
        public class MyHandler : Handler
        {
            private readonly AsociacionesScreen screen;
            public MyHandler(AsociacionesScreen screen)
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
