/*
 * Shows a list of contact entries for one category, and reopens itself for sub-categories.
 * OnCreate reads the municipality and category ids from the launching intent, colours the header
 * and titles the back button from the contacts category, and wires taps: an entry with a positive
 * idCat opens another ContactosScreen2 for that category, and any other entry opens
 * ContactosInfoDetail with the entry's id. OnResume builds and fills a fresh adapter on every
 * resume, then reapplies any list scroll state that OnSaveInstanceState saved and
 * OnRestoreInstanceState read back. Pull-to-refresh asks UpdateManager for new server data and, on
 * success, restarts the activity with its own intent.
 */
using System;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Content.PM;

using Android.Media;
using Square.Picasso;
using System.Net.Http;
using Misarex.BL;
using Misarex.BL.Managers;
using Misarex.Droid.Screens.IdHelpers;
using AndroidX.SwipeRefreshLayout.Widget;

namespace Misarex.Droid.Screens
{
	[Activity (Label = "Contactos", ScreenOrientation = ScreenOrientation.Portrait, Theme="@android:style/Theme.NoTitleBar")]			
	public class ContactosScreen2 : BaseScreen {

		/// <summary>
		/// Language code passed both to the category lookup in OnCreate and to each adapter built
		/// in OnResume.
		/// </summary>
		protected const string lng = "es";
		
		protected Adapters.GenericListAdapter AdInfoList;
		
		protected ListView MenuListView;
		protected SwipeRefreshLayout swipeRefreshLayout;
		protected int MunicipioID;
		protected int CategoriaID;

		private const string LIST_STATE = "listState";
		/// <summary>
		/// Scroll state held from restore until the next OnResume applies it; it is cleared there
		/// so a later resume does not jump back to the old position.
		/// </summary>
		private IParcelable mListState;
		protected override void OnRestoreInstanceState(Bundle savedInstanceState)
		{
			base.OnRestoreInstanceState(savedInstanceState);
			mListState = savedInstanceState.GetParcelable(LIST_STATE) as IParcelable;
		}
		protected override void OnSaveInstanceState(Bundle outState)
		{
			base.OnSaveInstanceState(outState);
			if (MenuListView != null)
			{
				mListState = MenuListView.OnSaveInstanceState();
				outState.PutParcelable(LIST_STATE, mListState);
			}
		}

		
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate (bundle);
			
			// -1 is the default when an extra is absent; it is passed on unchanged to the adapter.
			MunicipioID = Intent.GetIntExtra ("MunicipioID", -1);
			CategoriaID = Intent.GetIntExtra ("CategoriaID", -1);

			this.SetContentView(Resource.Layout.ContactosScreen2);
			// The header colour and back-button text always come from the contacts category of the
			// app's current municipality, not from CategoriaID, so every level of the list looks
			// the same. Its Color and Nombre are read directly, so the lookup must return an
			// object.
			CategoriaInfo cat = CategoriasManager.GetCategoriaInfo(lng, Misarex.Constants.IdCatContactos, ((MisarexApp)Application).CodigoMuni);
			if (!String.IsNullOrEmpty(cat.Color))
			{
				View header = MigrationHelpers.FindViewSafely(this, "header");
				if (header != null)
					header.SetBackgroundColor(Android.Graphics.Color.ParseColor("#" + cat.Color));
			}
			
			swipeRefreshLayout = MigrationHelpers.SetupSwipeRefreshLayout(this, "swipeRefreshLayout", OnRefreshActivated);
			MenuListView = MigrationHelpers.SetupListView(this, "lista", swipeRefreshLayout);
			if (MenuListView != null)
			{
				MenuListView.ItemClick += (object sender, AdapterView.ItemClickEventArgs e) =>
				{
					// Drops positions outside the adapter's current range.
					if (e.Position < 0 || e.Position >= AdInfoList.Count)
						return;
					
					var item = AdInfoList[e.Position];
					if (item.idCat > 0)
					{
						// The same screen is reused one level deeper, keeping MunicipioID and
						// swapping in the child category.
						Intent intent = new Intent(this, typeof(ContactosScreen2));
						intent.PutExtra("MunicipioID", MunicipioID);
						intent.PutExtra("CategoriaID", item.idCat);
						this.StartActivity(intent);
					}
					else
					{
						Intent intent = new Intent (this, typeof(ContactosInfoDetail));
						intent.PutExtra("InfoID", item.id);
						this.StartActivity(intent);
					}
				};
			}
			
			Button btnBack = MigrationHelpers.FindViewSafely<Button>(this, "btnAtras");
			if (btnBack != null)
			{
				btnBack.Text = cat.Nombre;
				btnBack.Click += (object sender, EventArgs e) => 
				{
					OnBackPressed();
				};
				Typefaces.Set(btnBack, TF.BebasNeue);
			}
			
			ConfigCabecera (LocalClassName);
			
			MigrationHelpers.LogMigration("ContactosScreen2", "OnCreate completed successfully");
		}

		void OnRefreshActivated(object sender, EventArgs e)
		{
			if (Helpers.HayInternet(this))
			{
				UpdateManager.RefreshDataFromServer(0, Misarex.Constants.TimeoutOnline, false, "PullToRefresh", (UpdateFinishedEventArgs arg) =>
				{
				  // The spinner is stopped whatever the outcome; only a successful update reloads
				  // the screen.
				  if (swipeRefreshLayout != null)
				      swipeRefreshLayout.Refreshing = false;
					if (arg.Success)
					{
						// Finishing and starting the same intent rebuilds the screen with the same
						// extras, so OnResume refills from the new data;
						// OverridePendingTransition(0, 0) hides the swap animation.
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


		protected override async void OnResume ()
		{
			base.OnResume ();

			try
			{
				var adapter = new Misarex.Droid.Adapters.GenericListAdapter(this, lng, MunicipioID, 0, CategoriaID, Resource.Layout.list_item_images_contactos, "", 0, 0);
				await adapter.FillAdapterAsync();
				// Taps index the adapter the list shows, so the new one is kept once it is filled.
				AdInfoList = adapter;
				if (MenuListView != null)
					MenuListView.Adapter = AdInfoList;

				// Applied only after the adapter is set, because the saved position refers to rows
				// that must already exist.
				if (mListState != null && MenuListView != null)
				{
					MenuListView.OnRestoreInstanceState(mListState);
					mListState = null;
				}

				MigrationHelpers.LogMigration("ContactosScreen2", "OnResume completed successfully");
			}
			catch (System.Exception ex)
			{
				// Failures are logged rather than thrown, so any adapter set by an earlier resume
				// stays in place.
				AppLogManager.AddLog("ContactosScreen2 OnResume exception " + ex.Message + "\n" + ex.StackTrace);
			}
		}
	}
}
