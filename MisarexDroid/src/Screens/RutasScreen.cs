/*
 * Lists the route records of the municipality passed as the "MunicipioID" extra, with a type
 * filter and a difficulty filter chosen from dialogs and a pull-to-refresh that reloads data from
 * the server. OnResume and each filter choice call DataBind with filtro1 and filtro2, which fills
 * a new GenericListAdapter and swaps it into the list. Each filter dialog is rebuilt on every tap
 * from the categories the municipality's routes actually use. Those categories are kept in tipos
 * or dificultades, and the tapped index is mapped back through that dictionary to a filter key.
 * The list's scroll state is saved with the instance state and applied once after the next bind,
 * and tapping a row opens RutasInfoDetail for that record.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;

using Misarex.BL;
using Misarex.Core;
using Misarex.BL.Managers;
using Misarex.Droid.Adapters;
using Misarex.Droid.Screens;
using AndroidX.SwipeRefreshLayout.Widget;
using Misarex.Droid.Screens.IdHelpers;

namespace Misarex.Droid.Screens
{
    [Activity(Label = "Rutas", Theme = "@android:style/Theme.NoTitleBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class RutasScreen : BaseScreen
    {
        /// <summary>
        /// Language code used for every category and adapter lookup on this screen.
        /// </summary>
        protected const string lng = "es";
        protected GenericListAdapter AdInfoList;
        protected ListView InfoListView = null;
        protected SwipeRefreshLayout swipeRefreshLayout;

        protected int MunicipioID;
        /// <summary>
        /// The most recent filter dialog, replaced on each tap of either filter button.
        /// </summary>
        AlertDialog ad;
        /// <summary>
        /// Rebuilt on each tap of the type button. Entries are added in the order the dialog lists
        /// them, and Filtro1Clicked looks up the tapped index with ElementAt.
        /// </summary>
        Dictionary<int, string> tipos;
        Dictionary<int, string> dificultades;
        int filtro1 = 0;	// Todas los tipos
        int filtro2 = 0;	// Todas las dificultades

        // Variables para salvar y cargar posición de lista
        private const String LIST_STATE = "listState";
        /// <summary>
        /// Saved list position waiting to be applied. It is set when state is restored or saved,
        /// and DataBind consumes it.
        /// </summary>
        private IParcelable mListState = null;

        protected override void OnRestoreInstanceState (Bundle savedInstanceState)
        {
            base.OnRestoreInstanceState (savedInstanceState);

            // A missing key, or any value that is not parcelable, resets the pending state to
            // null.
            var viewState = savedInstanceState.GetParcelable (LIST_STATE);
            if (viewState is IParcelable) 
            { 
                mListState = (IParcelable)viewState;
            } 
            else 
            {
                mListState = null;
            }

        }

        protected override void OnSaveInstanceState (Bundle outState)
        {
            base.OnSaveInstanceState (outState);
            // State is saved only when the list view exists, and the same state is also kept in
            // mListState.
            if (InfoListView != null)
            {
                mListState = InfoListView.OnSaveInstanceState ();
                outState.PutParcelable (LIST_STATE, mListState);
            }
        }

        protected override void OnCreate (Bundle bundle)
        {
            base.OnCreate (bundle);
            // Defaults to -1 when the caller passes no municipality.
            this.MunicipioID = this.Intent.GetIntExtra("MunicipioID", -1);
            SetContentView(Resource.Layout.RutasScreen);

            Misarex.BL.CategoriaInfo catinfo = CategoriasManager.GetCategoriaInfo(lng, (sbyte)TipoInfo.Rutas, ((MisarexApp)this.Application).CodigoMuni);

            // Same colour handling as the detail screen, but header and footer are optional and
            // skipped when not found.
            if (!string.IsNullOrEmpty(catinfo.Color))
            {
                Android.Views.View header = MigrationHelpers.FindViewSafely(this, "header");
                Android.Views.View footer = MigrationHelpers.FindViewSafely(this, "footer");
                
                if (header != null)
                    header.SetBackgroundColor(Color.ParseColor("#" + catinfo.Color));
                if (footer != null)
                    footer.SetBackgroundColor(Color.ParseColor("#" + catinfo.Color));
            }


            // Pull-to-refresh calls OnRefreshActivated.
            swipeRefreshLayout = MigrationHelpers.SetupSwipeRefreshLayout(this, "swipeRefreshLayout", OnRefreshActivated);

            InfoListView = MigrationHelpers.SetupListView(this, "lista", swipeRefreshLayout);
            if (InfoListView != null)
            {
                InfoListView.ItemClick += (sender, e) =>
                {
                    // Positions outside the current adapter's range are ignored.
                    if (e.Position >= 0 && e.Position < AdInfoList.Count)
                    {
                        InfoMini mini = AdInfoList[e.Position];
                        Intent infoscreen = new Intent(this, typeof(RutasInfoDetail));
                        // Passes the record ID and its category icon ID to the detail screen,
                        // which reads "InfoID".
                        infoscreen.PutExtra("InfoID", mini.id);
                        infoscreen.PutExtra("icoID", mini.icoCatId);
                        StartActivity(infoscreen);
                    }
                };
            }

            Button btnAtras = MigrationHelpers.FindViewSafely<Button>(this, "btnAtras");

            if (btnAtras != null)
            {

                btnAtras.Text = catinfo.Nombre;

                btnAtras.Click += delegate
                {
                    this.OnBackPressed();
                };
                Typefaces.Set(btnAtras, TF.BebasNeue);

            }

            Button btnTipo = MigrationHelpers.FindViewSafely<Button>(this, "btnTipo");

            if (btnTipo != null)
            {
                Typefaces.Set(btnTipo, TF.Segoe);
                btnTipo.SetText("Tipo", TextView.BufferType.Normal);

            

                btnTipo.Click += delegate
                {
                    var builder = new AlertDialog.Builder(this);
                    builder.SetTitle("Seleccione Tipo");

                    IEnumerable<int> idsTipo = Misarex.BL.Managers.InfoManager.GetInfosPorMuniTipoInfo(MunicipioID, (sbyte)TipoInfo.Rutas).Select(x => x.CategoriaID).Distinct();
                    IList<Categoria> tiposRutas = CategoriasManager.GetListaCategoriasPorCategoriaPadre(lng, Misarex.Constants.IdCatRutasTipo);

                    tipos = new Dictionary<int, string>();

                    tipos.Add(0, "Todos");
                    foreach (int cat in idsTipo)
                    {
                        Categoria c = tiposRutas.FirstOrDefault(x => x.ID2 == cat);
                        if (c != null)
                        {
                            tipos.Add(c.ID2, c.Nombre);
                        }
                    }
                    // Dialog items are the dictionary values in insertion order, so e.Which lines
                    // up with ElementAt in Filtro1Clicked.
                    builder.SetItems(tipos.Select(x => x.Value).ToArray(), this.Filtro1Clicked);
                    ad = builder.Create();
                    ad.Show();
                };
            }

            Button btnDificultad = MigrationHelpers.FindViewSafely<Button>(this, "btnDificultad");

            if (btnDificultad != null)
            {
                Typefaces.Set(btnDificultad, TF.Segoe);
                btnDificultad.SetText("Dificultad", TextView.BufferType.Normal);

            

                btnDificultad.Click += delegate
                {
                    var builder = new AlertDialog.Builder(this);
                    builder.SetTitle("Seleccione Dificultad");

                    // Same scheme as the type filter, using SubcategoriaID and the difficulty
                    // parent category, with "Todas" at key 0.
                    IEnumerable<int> idsDificultad = Misarex.BL.Managers.InfoManager.GetInfosPorMuniTipoInfo(MunicipioID, (sbyte)TipoInfo.Rutas).Select(x => x.SubcategoriaID).Distinct();
                    IList<Categoria> dificultadesRutas = CategoriasManager.GetListaCategoriasPorCategoriaPadre(lng, Misarex.Constants.IdCatRutasDificultad);

                    dificultades = new Dictionary<int, string>();

                    dificultades.Add(0, "Todas");

                    foreach (int cat in idsDificultad)
                    {
                        Categoria c = dificultadesRutas.FirstOrDefault(x => x.ID2 == cat);

                        if (c != null)
                        {
                            dificultades.Add(c.ID2, c.Nombre);
                        }
                    }
                    builder.SetItems(dificultades.Select(x => x.Value).ToArray(), Filtro2Clicked);
                    ad = builder.Create();
                    ad.Show();
                };
            }

            TextView txtAnunciate = MigrationHelpers.FindViewSafely<TextView>(this, "txtAnunciate");

            if (txtAnunciate != null)
            {
                // OverScrollMode is set only on GingerbreadMr1 or later.
                if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.GingerbreadMr1)
                {
                    txtAnunciate.OverScrollMode = OverScrollMode.Never;
                }
            }

            ConfigCabecera(this.LocalClassName);
            
            MigrationHelpers.LogMigration("RutasScreen", "OnCreate completed successfully");
        }

        /// <summary>
        /// With a connection, data is refreshed from the server and the spinner is stopped in the
        /// callback. On success the activity restarts itself to rebuild the list from the new data.
        /// Without a connection the spinner just stops.
        /// </summary>
        private void OnRefreshActivated(object sender, EventArgs e)
        {
            if (Helpers.HayInternet(this))
            {
                UpdateManager.RefreshDataFromServer(0, Misarex.Constants.TimeoutOnline, false, "PullToRefresh", (arg) =>
                    {
                        if (swipeRefreshLayout != null)
                        {
                            swipeRefreshLayout.Refreshing = false;
                        }
                        if (arg.Success)
                        {
                            // Finish followed by StartActivity(Intent) recreates the screen with
                            // the same extras, so MunicipioID survives. The filter choices live in
                            // fields and go back to 0, and OverridePendingTransition(0, 0)
                            // suppresses the transition animation.
                            Finish();
                            StartActivity(Intent);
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

        /// <summary>
        /// Rebinding on every resume means that returning from the detail screen reloads the list
        /// with the current filters.
        /// </summary>
        protected override void OnResume ()
        {
            base.OnResume ();
            DataBind(filtro1, filtro2);
        }

        /// <summary>
        /// async void: the caller does not wait, and any error is logged here so a failed load
        /// leaves the old list in place.
        /// </summary>
        private async void DataBind(int tipo1, int tipo2)
        {
            try
            {
                // The adapter is built from the language, the municipality, the routes type, the
                // row layout and the two filter keys.
                var adapter = new GenericListAdapter (this, RutasScreen.lng, this.MunicipioID, 0, (int)TipoInfo.Rutas, Resource.Layout.list_item_images_rutas, "", tipo1, tipo2);
                await adapter.FillAdapterAsync();
                // Taps index the adapter the list shows, so the new one is kept once it is filled.
                AdInfoList = adapter;
                if (InfoListView != null)
                {
                    InfoListView.Adapter = AdInfoList;
                }
                // restaurar posición de lista
                if(mListState != null && InfoListView != null)
                {
                    // The saved position is applied once the new adapter is set and then cleared,
                    // so later resumes don't jump back to it.
                    InfoListView.OnRestoreInstanceState(mListState);
                    mListState = null;
                }
                
                MigrationHelpers.LogMigration("RutasScreen", string.Format("DataBind completed with tipo: {0}, dificultad: {1}", tipo1, tipo2));
            }
            catch (System.Exception ex)
            {
                AppLogManager.AddLog("RutasScreen DataBind exception " + ex.Message + "\n" + ex.StackTrace);
            }
        }

        private void Filtro1Clicked(object sender, DialogClickEventArgs e)
        {
            try
            {
                var item = this.tipos.ElementAt(e.Which);
                this.filtro1 = item.Key;
                
                Button btnTipo = MigrationHelpers.FindViewSafely<Button>(this, "btnTipo");
                if (btnTipo != null)
                {
                    btnTipo.SetText(item.Value, TextView.BufferType.Normal);
                }

                // DataBind is async void, so this call returns before the list is refilled.
                this.DataBind(filtro1, filtro2);
                
                MigrationHelpers.LogMigration("RutasScreen", $"Filter tipo changed to: {item.Value} (ID: {filtro1})");
            }
            catch (System.Exception)
            {
            }
        }

        private void Filtro2Clicked(object sender, DialogClickEventArgs e)
        {
            try
            {
                // Works like Filtro1Clicked for difficulty. filtro1 is kept, so both filters apply
                // together.
                var item = this.dificultades.ElementAt(e.Which);
                this.filtro2 = item.Key;
                
                Button btnDificultad = MigrationHelpers.FindViewSafely<Button>(this, "btnDificultad");
                if (btnDificultad != null)
                {
                    btnDificultad.SetText(item.Value, TextView.BufferType.Normal);
                }

                this.DataBind(filtro1, filtro2);
                
                MigrationHelpers.LogMigration("RutasScreen", $"Filter dificultad changed to: {item.Value} (ID: {filtro2})");
            }
            catch (System.Exception)
            {
            }
        }
    }
}
