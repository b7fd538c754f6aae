/*
 * Lists the town's bandos with pull-to-refresh, and a tapped row opens MisarexInfoDetail with that
 * row's id. OnCreate reads MunicipioID from the intent, colours the header and footer from the
 * category info and wires the list, button and spinner. OnResume then fills a new adapter that the
 * tap handler indexes. A successful server refresh restarts the activity with its own intent.
 */
using System;

using Android.App;
using Android.Widget;
using Android.OS;
using Android.Content;
using Misarex.Droid.Screens.IdHelpers;

namespace Misarex.Droid.Screens
{
	/// <summary>
	/// The bandos (category 1) of the municipality; a row opens its MisarexInfoDetail.
	/// </summary>
	[Activity (Label="MisarexScreen", Theme="@android:style/Theme.NoTitleBar", ScreenOrientation=Android.Content.PM.ScreenOrientation.Portrait)]
	public class MisarexScreen : BaseScreen
	{
		/// <summary>
		/// The language code passed to both the category lookup and the list adapter.
		/// </summary>
		protected const string lng = "es";
		protected Misarex.Droid.Adapters.GenericListAdapter AdInfoList;
		protected ListView InfoListView;
		protected AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout swipeRefreshLayout;
		/// <summary>
		/// Defaults to -1 when the launching intent has no MunicipioID extra, and is passed
		/// unchanged to the adapter.
		/// </summary>
		protected int MunicipioID;

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			MunicipioID = Intent.GetIntExtra ("MunicipioID", -1);

			SetContentView (Resource.Layout.misarex_screen);
			var cat = Misarex.BL.Managers.CategoriasManager.GetCategoriaInfo(lng, Misarex.Constants.IdCatMisarex, ((MisarexApp)Application).CodigoMuni);
			// The colour is hex digits without '#', which is prepended here, and the
			// null-conditional calls skip any view missing from the layout.
			if (!string.IsNullOrEmpty(cat.Color)) {
				MigrationHelpers.FindViewSafely(this, "header")?.SetBackgroundColor(Android.Graphics.Color.ParseColor("#" + cat.Color));
				MigrationHelpers.FindViewSafely(this, "footer")?.SetBackgroundColor(Android.Graphics.Color.ParseColor("#" + cat.Color));
			}

			var btnAtras = MigrationHelpers.FindViewSafely<Button>(this, "btnAtras");
			btnAtras.Text = cat.Nombre;
			btnAtras.Click += (object sender, EventArgs e) => OnBackPressed();
			Typefaces.Set(btnAtras, TF.BebasNeue);

			swipeRefreshLayout = MigrationHelpers.SetupSwipeRefreshLayout(this, "swipeRefreshLayout", OnRefreshActivated);
			InfoListView = MigrationHelpers.SetupListView(this, "lista", swipeRefreshLayout);
			InfoListView.ItemClick += (object sender, AdapterView.ItemClickEventArgs e) => {
				// List positions count header rows, so they are subtracted first: with one header,
				// a tap at position 3 reads adapter index 2, while a tap on the header gives -1
				// and returns.
				int position = e.Position - InfoListView.HeaderViewsCount;
				if (position < 0 || position >= AdInfoList.Count)
					return;
				Intent theIntent = new Intent(this, typeof(MisarexInfoDetail));
				theIntent.PutExtra("InfoID", AdInfoList[position].id);
				StartActivity(theIntent);
			};

			ConfigCabecera(this.LocalClassName);
		}

		private void OnRefreshActivated(object sender, EventArgs e)
		{
			if (!Helpers.HayInternet(this)) {
				// With no connection no update callback will arrive, so the spinner is stopped
				// here.
				swipeRefreshLayout.Refreshing = false;
				return;
			}
			Misarex.BL.Managers.UpdateManager.RefreshDataFromServer(0, Misarex.Constants.TimeoutOnline, false, "PullToRefresh", (arg) =>
			{
				// The spinner is stopped whatever the outcome, before the success check.
				swipeRefreshLayout.Refreshing = false;
				// The screen starts again, so the list shows the new data.
				if (arg.Success) {
					Finish();
					StartActivity(this.Intent);
					// The zero transition hides the restart from the user.
					OverridePendingTransition(0, 0);
				}
			});
		}

		/// <summary>
		/// The adapter is made again on every resume, so back from a bando the rows show it read.
		/// </summary>
		protected async override void OnResume ()
		{
			base.OnResume ();
			try {
				var adapter = new Adapters.GenericListAdapter (this, lng, MunicipioID, 0, Misarex.Constants.IdCatMisarex, Resource.Layout.list_item_info_misarex);
				await adapter.FillAdapterAsync();
				// Taps index the adapter the list shows, so the new one is kept once it is filled.
				AdInfoList = adapter;
				InfoListView.Adapter = AdInfoList;
			} catch (Exception ex) {
				// The exception is only logged, so the previous adapter, if any, stays on screen.
				Misarex.BL.Managers.AppLogManager.AddLog("MisarexScreen DataBind exception " + ex.Message + "\n" + ex.StackTrace);
			}
		}
	}
}
