/*
 * Lists the news items for the municipality given by the "MunicipioID" extra. OnCreate looks views
 * up by name through MigrationHelpers and checks each one for null, so a missing view skips only
 * its own setup. Every OnResume builds and asynchronously fills a new adapter, then binds it and
 * applies any saved scroll position once. A successful pull-to-refresh reloads server data and
 * restarts the activity with its original intent. A tap on a row opens NoticiasInfoDetail for that
 * item.
 */
using System;

using Android.App;
using Android.Widget;
using Android.OS;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Misarex.Core;
using Square.Picasso;
using Misarex.Droid.Screens.IdHelpers;

namespace Misarex.Droid.Screens
{
	[Activity (Label="NoticiasScreen", Theme="@android:style/Theme.NoTitleBar", ScreenOrientation=Android.Content.PM.ScreenOrientation.Portrait)]
	public class NoticiasScreen : BaseScreen 
	{
		protected const string lng = "es";
		/// <summary>
		/// Replaced only after a fill completes, so taps always index the adapter the list is
		/// showing.
		/// </summary>
		protected Misarex.Droid.Adapters.GenericListAdapter AdInfoList;
		protected ListView InfoListView;
		protected AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout swipeRefreshLayout;
		protected int MunicipioID;

		/// <summary>
		/// The list position is saved under this key in OnSaveInstanceState, read back in
		/// OnRestoreInstanceState and applied in OnResume after the fill.
		/// </summary>
		const string LIST_STATE = "listState";
		IParcelable mListState;

		protected override void OnRestoreInstanceState(Bundle savedInstanceState)
		{
			base.OnRestoreInstanceState(savedInstanceState);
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

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			// Defaults to -1 when the extra is missing; it is passed on to every adapter built in
			// OnResume.
			MunicipioID = Intent.GetIntExtra ("MunicipioID", -1);

			SetContentView (Resource.Layout.NoticiasScreen);
			var cat = Misarex.BL.Managers.CategoriasManager.GetCategoriaInfo(lng, Misarex.Constants.IdCatNoticias, ((MisarexApp)Application).CodigoMuni);
			if (!string.IsNullOrEmpty(cat.Color)) {
				var header = MigrationHelpers.FindViewSafely(this, "header");
				var footer = MigrationHelpers.FindViewSafely(this, "footer");
				header?.SetBackgroundColor(Android.Graphics.Color.ParseColor("#" + cat.Color));
				footer?.SetBackgroundColor(Android.Graphics.Color.ParseColor("#" + cat.Color));
			}

			//Cabecera
			var btnAtras = MigrationHelpers.FindViewSafely<Button>(this, "btnAtras");
			if (btnAtras != null) {
				btnAtras.Text = cat.Nombre;
				btnAtras.Click += (object sender, EventArgs e) => OnBackPressed();
				Typefaces.Set(btnAtras, TF.BebasNeue);
			}
			//Fin Cabecera
			swipeRefreshLayout = MigrationHelpers.SetupSwipeRefreshLayout(this, "swipeRefreshLayout", OnRefreshActivated);
			InfoListView = MigrationHelpers.SetupListView(this, "lista", swipeRefreshLayout);
			if (InfoListView != null) {
				InfoListView.ItemClick += (object sender, AdapterView.ItemClickEventArgs e) => {
					// e.Position counts header rows as well, so they are subtracted; for example,
					// with one header a tap at position 3 reads adapter item 2.
					int position = e.Position - InfoListView.HeaderViewsCount;
					// Taps on header rows (negative result) or beyond the adapter's items are
					// ignored.
					if (position < 0 || position >= AdInfoList.Count)
						return;
					var infocat = AdInfoList[position];
					Intent theIntent = new Intent(this, typeof(NoticiasInfoDetail));
					theIntent.PutExtra("InfoID", infocat.id);
					theIntent.PutExtra("icoID", infocat.icoCatId);
					StartActivity(theIntent);
				};
			}

			var txtAnunciate = MigrationHelpers.FindViewSafely<TextView>(this, "txtAnunciate");
			if (txtAnunciate != null) {
				// The over-scroll setting is applied only on API levels from GingerbreadMr1
				// upward.
				if (Build.VERSION.SdkInt >= BuildVersionCodes.GingerbreadMr1) {
					txtAnunciate.OverScrollMode = OverScrollMode.Never;
				}
				txtAnunciate.Selected = true;
				txtAnunciate.Click += (object sender, EventArgs e) => {
					Intent theIntent = new Intent(this, typeof(AjustesScreen));
					// ClearTop with SingleTop reuses an existing AjustesScreen instead of stacking
					// a new one.
					theIntent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
					StartActivity(theIntent);
				};
			}

			ConfigCabecera(this.LocalClassName);

			MigrationHelpers.LogMigration("NoticiasScreen", "OnCreate completed successfully");
		}

		private void OnRefreshActivated(object sender, EventArgs e)
		{
			// Without a connection the spinner is stopped at once, because no callback would come
			// to stop it.
			if (!Helpers.HayInternet(this)) {
				if (swipeRefreshLayout != null) {
					swipeRefreshLayout.Refreshing = false;
				}
				return;
			}
			
			// The callback always stops the spinner; on success it finishes and restarts this
			// activity with the same intent, so MunicipioID is kept, and the transition animation
			// is suppressed.
			Misarex.BL.Managers.UpdateManager.RefreshDataFromServer(0, Misarex.Constants.TimeoutOnline, false, "PullToRefresh", (arg) =>
			{
				if (swipeRefreshLayout != null) {
					swipeRefreshLayout.Refreshing = false;
				}
				if (arg.Success) {
					Finish();
					StartActivity(this.Intent);
					OverridePendingTransition(0, 0);
				}
			});
		}

		/// <summary>
		/// Because this is async void, nothing awaits it; the try/catch logs any failure from the
		/// fill instead of letting it escape.
		/// </summary>
		protected async override void OnResume ()
		{
			base.OnResume ();
			try {
				var adapter = new Adapters.GenericListAdapter (this, lng, MunicipioID, 0, Misarex.Constants.IdCatNoticias, Resource.Layout.list_item_info_noticias);
				await adapter.FillAdapterAsync();
				// Taps index the adapter the list shows, so the new one is kept once it is filled.
				AdInfoList = adapter;
				if (InfoListView != null) {
					InfoListView.Adapter = AdInfoList;
				}
				// The saved position is cleared after use, so later resumes do not jump back to
				// it.
				if (mListState != null && InfoListView != null) {
					InfoListView.OnRestoreInstanceState(mListState);
					mListState = null;
				}
				MigrationHelpers.LogMigration("NoticiasScreen", "OnResume completed successfully");
			} catch (Exception ex) {
				Misarex.BL.Managers.AppLogManager.AddLog("NoticiasScreen OnResume exception " + ex.Message + "\n" + ex.StackTrace);
			}
		}
	}
}
