/*
 * Lists the entries of one municipality and category, both read from the launching intent. The
 * header and footer take the colour of the "Referencias" category for the current municipality,
 * and its name labels the back button. Each OnResume builds and fills a new adapter
 * asynchronously, binds it to the list and re-applies a saved scroll position once. Tapping a row
 * opens ContactosScreen2 for that row's category. Pull-to-refresh reloads data from the server
 * and, on success, restarts this activity with its own intent.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Util;
using Android.Preferences;

using Misarex.BL;
using Misarex.BL.Managers;
using Misarex.SAL;
using Misarex.Droid.Adapters;
using AndroidX.SwipeRefreshLayout.Widget;
using Misarex.Droid.Screens.IdHelpers;

namespace Misarex.Droid.Screens
{
	[Activity(Label = "Contactos", 
		ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, 
		Theme = "@android:style/Theme.NoTitleBar")]	
	public class ContactosScreen : BaseScreen
	{
		/// <summary>
		/// Language code passed to every category lookup and to the adapter.
		/// </summary>
		protected const string lng = "es";
		protected GenericListAdapter AdInfoList;
		protected ListView MenuListView;
        protected SwipeRefreshLayout swipeRefreshLayout;

        /// <summary>
        /// Both IDs are -1 when the intent lacks the extra.
        /// </summary>
        protected int MunicipioID;
        protected int CategoriaID;

        private const string LIST_STATE = "listState";        
        /// <summary>
        /// Holds the list position from restore or save until OnResume applies it.
        /// </summary>
        private IParcelable mListState;

		protected override void OnRestoreInstanceState(Bundle savedInstanceState)
        {
            base.OnRestoreInstanceState(savedInstanceState);

            // Android calls this after OnStart and before OnResume, so the position is ready when
            // OnResume binds the list.
            mListState = savedInstanceState.GetParcelable(LIST_STATE) as IParcelable;
        }

		/**
         * Save Instance State Here
         */
		protected override void OnSaveInstanceState(Bundle outState)
        {	
            // Save UI state changes to the savedInstanceState.
            // This bundle will be passed to onCreate if the process is
            // killed and restarted.
            base.OnSaveInstanceState(outState);
            
            if (MenuListView != null) 
            {
                // Save list state
                mListState = MenuListView.OnSaveInstanceState();
                // Saved only once the list view exists; otherwise the bundle carries no list
                // state.
                outState.PutParcelable(LIST_STATE, mListState);
            }
		}

		/**
             * Called when the activity is first created. 
             * This is where you should do all of your normal static set up: 
             * create views, bind data to lists, etc. 
             * This method also provides you with a Bundle containing 
             * the activity's previously frozen state, if there was one.
             * Always followed by onStart().
             */
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate (bundle);

            MunicipioID = Intent.GetIntExtra("MunicipioID", -1);
            CategoriaID = Intent.GetIntExtra("CategoriaID", -1);

			SetContentView(Misarex.Droid.Resource.Layout.ContactosListado);      			

			CategoriaInfo cat = CategoriasManager.GetCategoriaInfo(lng, (int)Types.ENUM_TIPOS_INFO.Referencias, ((MisarexApp)Application).CodigoMuni);
			// The colour is stored without '#', so a value like "FF8800" is parsed as "#FF8800".
			if (!String.IsNullOrEmpty(cat.Color))
			{
                View header = MigrationHelpers.FindViewSafely(this, "header");
                View footer = MigrationHelpers.FindViewSafely(this, "footer");

                if (header != null)
                    header.SetBackgroundColor(Android.Graphics.Color.ParseColor("#" + cat.Color));
                if (footer != null)
                    footer.SetBackgroundColor(Android.Graphics.Color.ParseColor("#" + cat.Color));
			}


            // The swipe layout is created first because the list setup receives it.
            swipeRefreshLayout = MigrationHelpers.SetupSwipeRefreshLayout(this, "swipeRefreshLayout", OnRefreshActivated);
            MenuListView = MigrationHelpers.SetupListView(this, "lista", swipeRefreshLayout);
            if (MenuListView != null)
            {
                MenuListView.ItemClick += delegate(object sender, AdapterView.ItemClickEventArgs e)
                {
                    // Taps whose position falls outside the adapter's range are ignored.
                    if (e.Position >= 0 && e.Position < AdInfoList.Count)
                    {
                        InfoMini im = AdInfoList[e.Position];
                        Categoria cate = CategoriasManager.GetCategoria(lng, im.idCat);

                        if (cate != null)
                        {
                            Intent theIntent = new Intent(this, typeof(ContactosScreen2));
                            theIntent.PutExtra("MunicipioID", MunicipioID);
                            // The next screen gets the tapped row's category, not this screen's
                            // CategoriaID.
                            theIntent.PutExtra("CategoriaID", im.idCat);

                            StartActivity(theIntent);
                        }
                    }
                };
            }

            Button btnAtras = MigrationHelpers.FindViewSafely<Button>(this, "btnAtras");
            if (btnAtras != null)
            {
                btnAtras.Text = cat.Nombre;
                btnAtras.Click += ((sender, e) =>
                {
                    OnBackPressed();
                });
                Typefaces.Set(btnAtras, TF.BebasNeue);
            }

            TextView txtAnunciate = MigrationHelpers.FindViewSafely<TextView>(this, "txtAnunciate");
            if (txtAnunciate != null)
            {
            	if (Build.VERSION.SdkInt >= BuildVersionCodes.GingerbreadMr1)
				    txtAnunciate.OverScrollMode = OverScrollMode.Never;
                // Selecting the view is what lets a marquee text scroll on its own.
                txtAnunciate.Selected = true;
            }

            ConfigCabecera(this.LocalClassName);
			
			MigrationHelpers.LogMigration("ContactosScreen", "OnCreate completed successfully");
		}

        private void OnRefreshActivated(object sender, EventArgs e)
        {
            if (Helpers.HayInternet(this))
            {
                // Code 0 and no message request a general refresh tagged "PullToRefresh".
                UpdateManager.RefreshDataFromServer(0, Misarex.Constants.TimeoutOnline, false, "PullToRefresh", (UpdateFinishedEventArgs arg) =>
                    {                  
                        if (swipeRefreshLayout != null)
                        {
                            // The spinner stops whatever the result.
                            swipeRefreshLayout.Refreshing = false;
                        }

                        if (arg.Success)
                        {
                            // Recocargamos
                            this.Finish();
                            // Finishing and restarting with the same intent rebuilds the screen
                            // with fresh data and the same extras; OverridePendingTransition(0, 0)
                            // suppresses the animation.
                            this.StartActivity(this.Intent);
                            this.OverridePendingTransition(0, 0);
                        }
                    });                
            }
            else
            {
                if (swipeRefreshLayout != null)
                {
                    // Without a connection the gesture only clears the spinner.
                    swipeRefreshLayout.Refreshing = false;
                }
            }
        }

		/**
             * Called when the activity is becoming visible to the user. 
             * Followed by onResume() if the activity comes to the foreground, 
             * or onStop() if it becomes hidden.
             */
		protected override async void OnResume()
		{
			base.OnResume ();

            // OnResume is async void, so an exception escaping it would not reach any caller; it
            // is logged here instead.
            try
			{
				var adapter = new GenericListAdapter(this,
					                                lng,
					                                MunicipioID,
					                                0,
					                                CategoriaID,
					                                Resource.Layout.list_item_images_contactos_2,
					                                "",
					                                0,
					                                0);							
				// The adapter is only assigned to AdInfoList once filled, so the tap handler never
				// indexes a half-loaded list.
				await adapter.FillAdapterAsync ();
				// Taps index the adapter the list shows, so the new one is kept once it is filled.
				AdInfoList = adapter;
			
				if (MenuListView != null)
                    MenuListView.Adapter = AdInfoList;

				if (mListState != null && MenuListView != null)
	            {            
	                MenuListView.OnRestoreInstanceState(mListState);
	                // Cleared after use so later resumes keep the current scroll position instead
	                // of jumping back.
	                mListState = null;
	            }			
				
				MigrationHelpers.LogMigration("ContactosScreen", "OnResume completed successfully");
			}
			catch (Exception ex) 
			{
				AppLogManager.AddLog("ContactosScreen OnResume exception " + ex.Message + "\n" + ex.StackTrace);
			}
		}
	}
}
