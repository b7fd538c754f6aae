using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Content;
using Android.Graphics;
using Android.Views;
using AndroidX.SwipeRefreshLayout.Widget;
using Misarex.Core;
using Square.Picasso;
using Misarex.Droid.Screens.IdHelpers;

namespace Misarex.Droid.Screens
{
	[Activity (Label="Alquiler", Theme="@android:style/Theme.NoTitleBar", ScreenOrientation=Android.Content.PM.ScreenOrientation.Portrait)]
	public class ViviendaScreen : BaseScreen 
	{
		protected const string lng = "es";
		protected Misarex.Droid.Adapters.GenericListAdapter AdInfoList;
		protected ListView InfoListView;
		protected SwipeRefreshLayout swipeRefreshLayout;
		protected int MunicipioID;

		/// <summary>
		/// Holds the most recently created type dialog.
		/// </summary>
		AlertDialog ad;
		/// <summary>
		/// Rebuilt on each tap of the type button; TipoClicked reads the entry at the tapped index,
		/// so it relies on the order in which entries were added matching the dialog order.
		/// </summary>
		Dictionary<int,string> tipos;
		int filtro_tipo=0;

		/// <summary>
		/// The list position is saved under this key and applied at the end of DataBind.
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
			
			MunicipioID = Intent.GetIntExtra ("MunicipioID", -1);

			SetContentView (Resource.Layout.VivienditaScreen);
			// The category's colour and name style the header, the footer and the back button.
			var cat = Misarex.BL.Managers.CategoriasManager.GetCategoriaInfo(lng, Misarex.Constants.IdCatVivienda, ((MisarexApp)Application).CodigoMuni);
			
			if (!string.IsNullOrEmpty(cat.Color)) {
				var header = MigrationHelpers.FindViewSafely(this, "header");
				var footer = MigrationHelpers.FindViewSafely(this, "footer");
				
				if (header != null) {
					header.SetBackgroundColor(Android.Graphics.Color.ParseColor("#" + cat.Color));
				}
				if (footer != null) {
					footer.SetBackgroundColor(Android.Graphics.Color.ParseColor("#" + cat.Color));
				}
			}

			swipeRefreshLayout = MigrationHelpers.SetupSwipeRefreshLayout(this, "swipeRefreshLayout", OnRefreshActivated);

			InfoListView = MigrationHelpers.SetupListView(this, "lista", swipeRefreshLayout);
			if (InfoListView != null)
			{
				InfoListView.ItemClick += (object sender, AdapterView.ItemClickEventArgs e) => {
					// Perform bounds checking to prevent IndexOutOfRangeException
					if (e.Position >= 0 && e.Position < AdInfoList.Count)
					{
						var infocat = AdInfoList[e.Position];
						Intent theIntent = new Intent (this, typeof(ViviendaInfoDetail));
						theIntent.PutExtra ("InfoID",infocat.id);
						theIntent.PutExtra ("icoID",infocat.icoCatId);
						StartActivity (theIntent);
					}
				};
			}

			var btnAtras = MigrationHelpers.FindViewSafely<Button>(this, "btnAtras");
			if (btnAtras != null) {
				btnAtras.Text = cat.Nombre;
				btnAtras.Click += (object sender, EventArgs e) => OnBackPressed();
				Typefaces.Set(btnAtras, TF.BebasNeue);
			}

			var btnTipo = MigrationHelpers.FindViewSafely<Button>(this, "btnTipo");
			if (btnTipo != null) {
				Typefaces.Set(btnTipo, TF.Segoe);
				btnTipo.SetText("Todos",TextView.BufferType.Normal);

				btnTipo.Click += (object sender, EventArgs e) => {
					var alert = new Android.App.AlertDialog.Builder(this);
					alert.SetTitle("Seleccione Tipo");
					// Collects the distinct category IDs of this municipality's housing items, so
					// that types with no items are left out.
					var tags = Misarex.BL.Managers.InfoManager.GetInfosPorMuniTipoInfo(MunicipioID, Misarex.Constants.IdCatVivienda).Select(x=>x.CategoriaID).Distinct();
					// Keeps only the child categories of the housing category whose ID2 is among
					// those IDs, sorted by name.
					var categs = from c in Misarex.BL.Managers.CategoriasManager.GetListaCategoriasPorCategoriaPadre(lng, Misarex.Constants.IdCatVivienda) where tags.Contains(c.ID2) orderby c.Nombre select c;
					tipos = new Dictionary<int, string>();
					tipos.Add (0, " Todos");
					BL.Categoria otros=null;
					foreach (BL.Categoria c in categs) {
						if (c.Nombre.ToLower() == "otros") otros = c; else tipos.Add(c.ID2,c.Nombre);
					}
					if (otros != null) tipos.Add(otros.ID2,otros.Nombre); 
					// Item labels come from the dictionary values in insertion order, so index
					// e.Which in TipoClicked matches the same entry.
					alert.SetItems((from t in tipos select t.Value).ToArray(), TipoClicked);
					ad = alert.Create ();
					ad.Show ();
				};
			}

			var txtAnunciate = MigrationHelpers.FindViewSafely<TextView>(this, "txtAnunciate");
			if (txtAnunciate != null) {
				if (Build.VERSION.SdkInt >= BuildVersionCodes.GingerbreadMr1) {
					txtAnunciate.OverScrollMode = OverScrollMode.Never;
				}
				txtAnunciate.Selected = true;
				txtAnunciate.Click += (object sender, EventArgs e) => {
					// Opens the host's "/vivienda" page in a browser.
					var uri = Android.Net.Uri.Parse (Misarex.Core.Helpers.GetHost () + "/vivienda");
					var intent = new Intent (Intent.ActionView, uri);
					StartActivity (intent);
				};
			}
			ConfigCabecera (this.LocalClassName);

			MigrationHelpers.LogMigration("ViviendaScreen", "OnCreate completed successfully");
		}

		private void OnRefreshActivated(object sender, EventArgs e)
		{
			if (!Helpers.HayInternet(this)) {
				// Without a connection the spinner is stopped at once, because no refresh callback
				// will arrive.
				if (swipeRefreshLayout != null) {
					swipeRefreshLayout.Refreshing = false;
				}
				return;
			}
			
			Misarex.BL.Managers.UpdateManager.RefreshDataFromServer(0, Misarex.Constants.TimeoutOnline, false, "PullToRefresh", (arg) =>
			{
				if (swipeRefreshLayout != null) {
					swipeRefreshLayout.Refreshing = false;
				}
				// Restarting with this.Intent keeps MunicipioID; filtro_tipo is a field, so it
				// starts again at 0.
				if (arg.Success) {
					Finish();
					StartActivity(this.Intent);
					OverridePendingTransition(0, 0);
				}
			});
		}

		protected override void OnResume()
		{
			base.OnResume();
			// Rebinds with the current filter each resume; the scroll state is restored once the
			// async fill has set the adapter.
			DataBind(filtro_tipo);
		}

		/// <summary>
		/// Async void, so callers continue at once; the list keeps its old adapter until the new
		/// one finishes filling. Any exception is logged rather than thrown.
		/// </summary>
		private async void DataBind(int tipo)
		{
			try {
				// The filter is passed as the last argument, after an empty string.
				var adapter = new Misarex.Droid.Adapters.GenericListAdapter (this, lng, MunicipioID, 0, Misarex.Constants.IdCatVivienda, Resource.Layout.list_item_images_vivienda, "", tipo);
				await adapter.FillAdapterAsync();
				// Taps index the adapter the list shows, so the new one is kept once it is filled.
				AdInfoList = adapter;
				if (InfoListView != null) {
					InfoListView.Adapter = AdInfoList;
				}
				// The saved position is used once and then cleared, so filter changes and later
				// resumes do not restore it again.
				if (mListState != null && InfoListView != null)
				{
					InfoListView.OnRestoreInstanceState(mListState);
					mListState = null;
				}
				MigrationHelpers.LogMigration("ViviendaScreen", $"DataBind completed with tipo: {tipo}");
			} catch (Exception ex) {
				Misarex.BL.Managers.AppLogManager.AddLog("ViviendaScreen DataBind exception " + ex.Message + "\n" + ex.StackTrace);
			}
		}


		private void TipoClicked(object sender, DialogClickEventArgs e)
		{
			try {
				// Example: if the second entry is Casas with key 12, filtro_tipo becomes 12, the
				// button shows "Casas" and the list is rebound for that type.
				var val = tipos.ElementAt(e.Which);
				filtro_tipo = val.Key;
				
				var btntipo = MigrationHelpers.FindViewSafely<Button>(this, "btnTipo");
				if (btntipo != null) {
					btntipo.SetText(val.Value,TextView.BufferType.Normal);
				}
				
				DataBind(filtro_tipo);
				MigrationHelpers.LogMigration("ViviendaScreen", $"Filter type changed to: {val.Value} (ID: {filtro_tipo})");
			} catch (Exception ex) {
			}
		}
	}
}
