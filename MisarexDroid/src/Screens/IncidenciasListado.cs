/*
 * Shows the incident records of the current profile in a list, tinted and labelled from the
 * incidents category. OnCreate pulls the login email and password out of a stored profile
 * parameter and wires up the views. OnResume then builds a new adapter with those credentials,
 * loads it asynchronously behind a progress overlay and restores the saved scroll position.
 * Pull-to-refresh restarts the activity, so the same create-and-resume path reloads the data.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using Misarex.BL.Managers;
using Misarex.Droid.Adapters;
using Misarex.Droid.Screens.IdHelpers;
using AndroidHUD;
using Misarex.BL;
using Square.Picasso;
using Android.Preferences;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Misarex.Droid.Screens
{
    [Activity(Label = "IncidenciasListado", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@android:style/Theme.NoTitleBar")]
    public class IncidenciasListado : BaseScreen
    {
        protected IncidenciasListAdapter AdInfoList;
        protected ListView InfoListView;
        protected SwipeRefreshLayout swipeRefreshLayout;

        protected string email;
        protected string pass;

        /// <summary>
        /// Bundle key for the ListView's scroll state. mListState carries that state from save or
        /// restore until OnResume applies it after the data load.
        /// </summary>
        private const string LIST_STATE = "listState";
        private IParcelable mListState;

        protected override void OnRestoreInstanceState(Bundle savedInstanceState)
        {
            base.OnRestoreInstanceState(savedInstanceState);
            // Android calls this after OnCreate and before OnResume, so the state is already in
            // place when OnResume refills the list and restores the position.
            mListState = savedInstanceState.GetParcelable(LIST_STATE) as IParcelable;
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

            // The profile value is read like a URL query: for example, a value containing email=a
            // and password=b yields "a" and "b". An empty default yields whatever the helper
            // returns for missing keys.
            string perfil = ParametrosManager.GetParametroValue(Misarex.Constants.PerfilIncid, "");

            email = Misarex.Core.Helpers.GetParamValueFromURL(perfil, "email");
            pass = Misarex.Core.Helpers.GetParamValueFromURL(perfil, "password");

            SetContentView(Resource.Layout.IncidenciasListado);

            var cat = CategoriasManager.GetCategoriaInfo("es", Misarex.Constants.IdCatIncidencias, ((MisarexApp)Application).CodigoMuni);

            // The category colour is stored without the hash sign, so a value such as "FF0000"
            // becomes "#FF0000" before parsing.
            if (!String.IsNullOrEmpty(cat.Color))
            {
                var header = MigrationHelpers.FindViewSafely(this, "header");
                if (header != null)
                    header.SetBackgroundColor(Color.ParseColor("#" + cat.Color));
            }

            // Find SwipeRefreshLayout
            swipeRefreshLayout = MigrationHelpers.SetupSwipeRefreshLayout(this, "swipeRefreshLayout", OnRefreshActivated);

            // Find ListView
            InfoListView = MigrationHelpers.SetupListView(this, "lista", swipeRefreshLayout);

            // Setup ListView item click
            if (InfoListView != null)
            {
                InfoListView.ItemClick += (object sender, AdapterView.ItemClickEventArgs e) =>
                {
                    // The bounds check keeps the index inside the adapter's current count before
                    // the item is read.
                    if (e.Position >= 0 && e.Position < AdInfoList.Count)
                    {
                        var inc = AdInfoList[e.Position];
                        if (string.IsNullOrEmpty(inc.notas))
                        {
                            Helpers.Alert(this, "Mas Info", "(No hay información)", false, (res) => { });
                        }
                        else
                        {
                            Helpers.Alert(this, "Mas Info", inc.notas, false, (res) => { });
                        }
                    }
                };
            }

            // Setup back button
            var btnBack = MigrationHelpers.FindViewSafely<Button>(this, "btnAtras");
            if (btnBack != null)
            {
                // The back button shows the category name instead of a fixed label.
                btnBack.Text = cat.Nombre;
                btnBack.Click += (sender, e) =>
                {
                    OnBackPressed();
                };

                Typefaces.Set(btnBack, TF.BebasNeue);
            }

            ConfigCabecera(LocalClassName);

            MigrationHelpers.LogMigration("IncidenciasListado", "OnCreate completed successfully");
        }

        /// <summary>
        /// Instead of reloading in place, the spinner is turned off and the activity relaunches
        /// itself with its own Intent. OverridePendingTransition(0, 0) suppresses the animation, so
        /// the restart looks like a refresh.
        /// </summary>
        private void OnRefreshActivated(object sender, EventArgs e)
        {
            if (swipeRefreshLayout != null)
            {
                swipeRefreshLayout.Refreshing = false;
            }
            Finish();
            StartActivity(Intent);
            OverridePendingTransition(0, 0);
        }

        protected override async void OnResume()
        {
            base.OnResume();

            try
            {
                AndHUD.Shared.Show(this, "Recuperando datos", -1, MaskType.Black);

                // A new adapter is built on every resume, so returning to the screen always
                // fetches fresh data with the credentials read in OnCreate.
                AdInfoList = new IncidenciasListAdapter(this, email, pass);
                var result = await AdInfoList.FillAdapterAsync();

                if (InfoListView != null)
                {
                    InfoListView.Adapter = AdInfoList;
                }

                AndHUD.Shared.Dismiss(this);

                // A failed load still leaves the adapter attached, and the error message is shown
                // to the user. Thrown exceptions, by contrast, are only logged.
                if (!result.Success)
                {
                    Helpers.Alert(this, "Error", result.MsgError);
                }

                MigrationHelpers.LogMigration("IncidenciasListado", "Data loaded successfully");
            }
            catch (Exception ex)
            {
                AppLogManager.AddLog("IncidenciasListado exception " + ex.Message + "\n" + ex.StackTrace);
            }
            finally
            {
                // Ensure AndHUD is always dismissed
                try
                {
                    // The overlay is dismissed here too, so it does not stay on screen when an
                    // exception skips the earlier Dismiss.
                    AndHUD.Shared.Dismiss(this);
                }
                catch (Exception)
                {
                    // AndHUD might not be showing, ignore
                }
            }

            // Restore the position of the list view
            if (mListState != null && InfoListView != null)
            {
                // The saved state is cleared once applied, so a later resume without a fresh save
                // does not jump back to this position.
                InfoListView.OnRestoreInstanceState(mListState);
                mListState = null;
            }
        }
    }
}
