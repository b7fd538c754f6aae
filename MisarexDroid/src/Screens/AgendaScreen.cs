/*
 * Shows a municipality's agenda as a pull-to-refresh list, coloured from the agenda category,
 * where the user picks upcoming or past events and taps an item to open its detail screen.
 * OnCreate wires the views and handlers. OnResume and the filter dialog both call DataBind with
 * the current filter, which builds and fills a new GenericListAdapter and swaps it in. The list's
 * scroll state moves through mListState: it is written on save, read on restore and applied once
 * by the next DataBind. A successful pull-to-refresh restarts the activity with its own intent, so
 * everything is rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidHUD;
using V4 = AndroidX.Core.Content;
using AndroidX.SwipeRefreshLayout.Widget;
using Misarex.BL;
using Misarex.BL.Managers;
using Misarex.Droid.Adapters;
using Misarex.Droid.Screens.IdHelpers;
using Misarex.Core;
using Android.Net;
using Android.Graphics;
using Android.Content;

namespace Misarex.Droid.Screens
{
    [Activity(Theme = "@android:style/Theme.NoTitleBar", Label = "AgendaScreen", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class AgendaScreen : BaseScreen
    {
        /// <summary>
        /// Language code passed to the category lookup and to every adapter this screen builds.
        /// </summary>
        protected const string lng = "es";
        protected GenericListAdapter AdInfoList;
        protected ListView InfoListView;
        protected SwipeRefreshLayout swipeRefreshLayout;
        /// <summary>
        /// Read from the launching intent. It is -1 when the extra is absent, and it goes to the
        /// adapter unchanged.
        /// </summary>
        protected int MunicipioID;
        AlertDialog ad;
        /// <summary>
        /// Map from filter key to label, rebuilt each time the filter dialog opens. TipoClicked
        /// resolves the chosen dialog row through it.
        /// </summary>
        Dictionary<int, string> tipos;
        /// <summary>
        /// Current filter key: 0 for upcoming events, 1 for past ones. It defaults to 0, so the
        /// first OnResume binds upcoming events.
        /// </summary>
        int filtro_tipo;

        private const string LIST_STATE = "listState";
        private IParcelable mListState;

        protected override void OnRestoreInstanceState(Bundle savedInstanceState)
        {
            base.OnRestoreInstanceState(savedInstanceState);
            // The state is only kept here because the list may have no adapter yet. DataBind
            // applies it after binding.
            mListState = savedInstanceState.GetParcelable(LIST_STATE) as IParcelable;
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // List state is saved only when the list view was found in the layout.
            if (InfoListView != null)
            {
                mListState = InfoListView.OnSaveInstanceState();
                outState.PutParcelable(LIST_STATE, mListState);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            MunicipioID = Intent.GetIntExtra("MunicipioID", -1);

            // Set our view from the "main" layout resource
            SetContentView(Resource.Layout.fragment_agenda);

            // Category data sets the header and footer colour and the back button text. It is
            // looked up with the app's current municipality code, not with MunicipioID.
            CategoriaInfo cat = CategoriasManager.GetCategoriaInfo(lng, Misarex.Constants.IdCatAgenda, ((MisarexApp)Application).CodigoMuni);

            // '#' is prepended to the stored hex value, so a stored 'FF8800' is parsed as
            // '#FF8800'.
            if (!string.IsNullOrEmpty(cat.Color))
            {

                var headerView = MigrationHelpers.FindViewSafely(this, "header");
                var footerView = MigrationHelpers.FindViewSafely(this, "footer");

                if (headerView != null)
                {
                    headerView.SetBackgroundColor(Color.ParseColor("#" + cat.Color));
                }
                
                if (footerView != null)
                {
                    footerView.SetBackgroundColor(Color.ParseColor("#" + cat.Color));
                }
            }

            // Configurar SwipeRefreshLayout usando la función helper
            swipeRefreshLayout = MigrationHelpers.SetupSwipeRefreshLayout(this, "swipeRefreshLayout", OnRefreshActivated);

            // Configurar ListView usando la función helper
            InfoListView = MigrationHelpers.SetupListView(this, "lista", swipeRefreshLayout);

            if (InfoListView != null)
            {
                InfoListView.ItemClick += delegate (object sender, AdapterView.ItemClickEventArgs e)
                {
                    // Header rows shift click positions. For example, with one header, a tap at
                    // position 3 maps to adapter item 2. The range check drops taps that do not
                    // land on an adapter item.
                    var position = e.Position - (InfoListView.HeaderViewsCount > 0 ? InfoListView.HeaderViewsCount : 0);
                    if (position >= 0 && position < AdInfoList.Count)
                    {
                        var miniInfo = AdInfoList[position];
                        // The detail screen receives only the item's id, under the InfoID extra.
                        Intent intent = new Intent(this, typeof(AgendaInfoDetail));
                        intent.PutExtra("InfoID", miniInfo.id);
                        this.StartActivity(intent);
                    }
                };
            }

            Button btnBack = MigrationHelpers.FindViewSafely<Button>(this, "btnAtras");
            if (btnBack != null)
            {
                btnBack.Text = cat.Nombre;
                btnBack.Click += delegate { OnBackPressed(); };
                Typefaces.Set(btnBack, TF.BebasNeue);
            }

            Button btnType = MigrationHelpers.FindViewSafely<Button>(this, "btnTipo");
            if (btnType != null)
            {
                Typefaces.Set(btnType, TF.Segoe);
                // This initial label matches the default filter key of 0.
                btnType.SetText("Eventos próximos", TextView.BufferType.Normal);
                btnType.Click += delegate
                {
                    AlertDialog.Builder builder = new AlertDialog.Builder(this);
                    builder.SetTitle("Mostrar");

                    // Dialog rows follow the enumeration order of this dictionary, and TipoClicked
                    // maps the tapped row back with ElementAt over the same enumeration. The
                    // labels keep their leading space when they are copied onto the button.
                    tipos = new Dictionary<int, string>();
                    tipos.Add(0, " Eventos próximos");
                    tipos.Add(1, " Eventos pasados");

                    builder.SetItems(tipos.Select(x => x.Value).ToArray(), TipoClicked);

                    ad = builder.Create();
                    ad.Show();
                };
            }

            TextView itemTextView = MigrationHelpers.FindViewSafely<TextView>(this, "txtAnunciate");
            if (itemTextView != null)
            {
                // OverScrollMode is set only on API level GingerbreadMr1 and above.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.GingerbreadMr1)
                {
                    itemTextView.OverScrollMode = OverScrollMode.Never;
                }
                itemTextView.Selected = true;
                itemTextView.Click += delegate
                {
                    // Opens the host's associations page in whatever app handles ACTION_VIEW for
                    // that URI.
                    var uri = Android.Net.Uri.Parse(Helpers.GetHost() + "/asociaciones");
                    var intent = new Intent(Intent.ActionView, uri);
                    this.StartActivity(intent);
                };
            }

            ConfigCabecera(LocalClassName);

            MigrationHelpers.LogMigration("AgendaScreen", "OnCreate completed successfully");
        }

        /// <summary>
        /// Without connectivity, the handler only stops the spinner. Otherwise it asks
        /// UpdateManager for a server refresh. Its completion callback stops the spinner and, on
        /// success, relaunches this screen.
        /// </summary>
        void OnRefreshActivated(object sender, EventArgs e)
        {
            if (Helpers.HayInternet(this))
            {
                UpdateManager.RefreshDataFromServer(0, Misarex.Constants.TimeoutOnline, false, "PullToRefresh", delegate(UpdateFinishedEventArgs arg)
                    {
                        if (swipeRefreshLayout != null)
                        {
                            swipeRefreshLayout.Refreshing = false;
                        }
                        if (arg.Success)
                        {
                            // Calling Finish and then StartActivity with the same intent recreates
                            // the screen with fresh data and the same MunicipioID extra.
                            // OverridePendingTransition(0, 0) removes the transition animation.
                            Finish();
                            this.StartActivity(this.Intent);
                            OverridePendingTransition(0, 0);
                        }
                    });
            }
            else
            {
                if (swipeRefreshLayout != null)
                {
                    swipeRefreshLayout.Refreshing = false;
                }
            }
        }

		protected override void OnResume()
		{
			base.OnResume();
			// Rebinding on every resume reloads the data when returning from the detail screen,
			// and it keeps the filter the user last picked.
			DataBind(filtro_tipo);
        }

        /// <summary>
        /// Because this is async void, callers do not wait for it. The list keeps its old adapter
        /// until the new one has finished filling, and any exception is logged instead of being
        /// thrown.
        /// </summary>
        private async void DataBind(int tipo)
        {
            try
            {
                var adapter = new GenericListAdapter(this, lng, MunicipioID, 0, Misarex.Constants.IdCatAgenda, Resource.Layout.list_item_info_agenda, "", tipo);
                await adapter.FillAdapterAsync();
                // Taps index the adapter the list shows, so the new one is kept once it is filled.
                AdInfoList = adapter;

                if (InfoListView != null)
                {
                    InfoListView.Adapter = AdInfoList;
                }

                // The list position is restored only once the adapter is set, then cleared so
                // later resumes keep the user's scroll.
                if (mListState != null && InfoListView != null)
                {
                    InfoListView.OnRestoreInstanceState(mListState);
                    mListState = null;
                }

                MigrationHelpers.LogMigration("AgendaScreen", string.Format("DataBind completed for tipo: {0}", tipo));
            }
            catch (Exception ex)
            {
                AppLogManager.AddLog("AgendaScreen DataBind exception " + ex.Message + "\n" + ex.StackTrace);
            }
        }

        private void TipoClicked(object sender, DialogClickEventArgs e)
        {
            try
            {
                // e.Which is the index of the tapped row. For example, row 1 gives key 1 (past
                // events), which becomes the filter for this bind and for later resumes.
                var elem = tipos.ElementAt(e.Which);
                filtro_tipo = elem.Key;

                Button btnType = MigrationHelpers.FindViewSafely<Button>(this, "btnTipo");
                if (btnType != null)
                {
                    btnType.SetText(elem.Value, TextView.BufferType.Normal);
                }

                DataBind(filtro_tipo);

                MigrationHelpers.LogMigration("AgendaScreen", string.Format("Filter changed to: {0}", elem.Value));
            }
            catch (Exception)
            {
            }
        }
    }
}
