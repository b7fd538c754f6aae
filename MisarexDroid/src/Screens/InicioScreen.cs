/*
 * Shows the current municipality's categories as a list and rebuilds that list from a new adapter
 * on each resume, on each UpdateManager.UpdateFinished, and after a municipality switch.
 * Pull-to-refresh asks the server for data. While the screen is resumed it subscribes to
 * UpdateFinished and, when the "pref_avisoGPS" preference is on, to GPS updates. OnPause removes
 * both, so neither calls into the screen while it is paused. An intent with oper
 * "nuevo_municipio", whether it arrives at creation or at the single-top instance through
 * OnNewIntent, downloads that postcode's data and switches to its municipality.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Locations;
using Android.OS;
using Android.Preferences;
using Android.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using Misarex.BL;
using Misarex.BL.Managers;
using Misarex.Droid.Adapters;
using Misarex.SAL;

namespace Misarex.Droid.Screens
{
	/// <summary>
	/// Home: the categories of the current municipality with their unread counts.
	/// </summary>
	[Activity(Label = "@string/ApplicationName", Theme = "@android:style/Theme.NoTitleBar", ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTop)]
	public class InicioScreen : BaseScreen, ILocationListener
	{
		private ListView lvCategorias;
		private SwipeRefreshLayout swipeRefreshLayout;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.inicio);
			lvCategorias = FindViewById<ListView>(Resource.Id.MenuListView);
			swipeRefreshLayout = FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);
			// The tapped position indexes the current adapter, so the tap maps to the category id
			// of the row as it was bound.
			lvCategorias.ItemClick += (object sender, AdapterView.ItemClickEventArgs e) =>
				AbrirCategoria(((InicioListAdapter)lvCategorias.Adapter)[e.Position].idCat);
			swipeRefreshLayout.Refresh += (object sender, EventArgs e) =>
			{
				// Only the spinner is stopped here. The list is not rebuilt in this callback but
				// by HandleFinishedUpdate while the screen is resumed.
				UpdateManager.RefreshDataFromServer(0, Misarex.Constants.TimeoutOnline, false, "PullToRefresh", (UpdateFinishedEventArgs arg) =>
				{
					swipeRefreshLayout.Refreshing = false;
				});
			};
			FindViewById<ImageView>(Resource.Id.imgBienvenido).Click += (object sender, EventArgs e) =>
			{
				var intent = new Intent(this, typeof(SaludaAlcaldeScreen));
				intent.PutExtra("MunicipioID", ((MisarexApp)Application).CodigoMuni);
				StartActivity(intent);
			};
			// The launching intent may already carry oper "nuevo_municipio". Later intents reach
			// this same instance through OnNewIntent because of LaunchMode.SingleTop.
			AgregarMunicipio(Intent);
		}

		protected override void OnNewIntent(Intent intent)
		{
			base.OnNewIntent(intent);
			AgregarMunicipio(intent);
		}

		protected override void OnResume()
		{
			base.OnResume();
			// Each resume adds this handler once and each pause removes it once. Without the
			// removal, repeated resumes would stack handlers and rebuild the list several times
			// per update.
			UpdateManager.UpdateFinished += HandleFinishedUpdate;
			CargarCategorias();
			// The provider reports at most every 60000 ms and only after a move of 100 m or more.
			if (PreferenceManager.GetDefaultSharedPreferences(this).GetBoolean("pref_avisoGPS", false))
				((LocationManager)GetSystemService(LocationService)).RequestLocationUpdates(LocationManager.GpsProvider, 60000, 100, this);
		}

		protected override void OnPause()
		{
			UpdateManager.UpdateFinished -= HandleFinishedUpdate;
			((LocationManager)GetSystemService(LocationService)).RemoveUpdates(this);
			base.OnPause();
		}

		private void CargarCategorias()
		{
			ConfigCabecera(LocalClassName);
			// A fresh adapter takes the current language and CodigoMuni when it is built, so this
			// is what makes a changed municipality show up.
			lvCategorias.Adapter = new InicioListAdapter(this, Misarex.Constants.CurLang, ((MisarexApp)Application).CodigoMuni);
		}

		/// <summary>
		/// A category row opens its screen for the current municipality.
		/// </summary>
		private void AbrirCategoria(int idCat)
		{
			Type screen = null;
			switch (idCat)
			{
				case Misarex.Constants.IdCatMisarex:
					screen = typeof(MisarexScreen);
					break;
				case Misarex.Constants.IdCatAgenda:
					screen = typeof(AgendaScreen);
					break;
				case Misarex.Constants.IdCatNoticias:
					screen = typeof(NoticiasScreen);
					break;
				case Misarex.Constants.IdCatContactos:
					screen = typeof(ContactosScreen);
					break;
				case Misarex.Constants.IdCatGuiaComercial:
					screen = typeof(ComerciosScreen);
					break;
				case Misarex.Constants.IdCatAsociaciones:
					screen = typeof(AsociacionesScreen);
					break;
				case Misarex.Constants.IdCatMascotas:
					screen = typeof(MascotasScreen);
					break;
				case Misarex.Constants.IdCatIncidencias:
					screen = typeof(IncidenciasScreen);
					break;
				case Misarex.Constants.IdCatVivienda:
					screen = typeof(ViviendaScreen);
					break;
				case Misarex.Constants.IdCatEmpleo:
					screen = typeof(EmpleoScreen);
					break;
				case Misarex.Constants.IdCatRutas:
					screen = typeof(RutasScreen);
					break;
			}
			// A category id without a case above leaves screen null, and the tap then does
			// nothing.
			if (screen == null)
				return;
			var intent = new Intent(this, screen);
			intent.PutExtra("MunicipioID", ((MisarexApp)Application).CodigoMuni);
			intent.PutExtra("CategoriaID", idCat);
			StartActivity(intent);
		}

		/// <summary>
		/// Any refresh, also those started in the background, brings new counts.
		/// </summary>
		private void HandleFinishedUpdate(object sender, EventArgs ea)
		{
			// Updates can finish on a background thread, so the adapter is replaced on the UI
			// thread.
			RunOnUiThread(CargarCategorias);
		}

		/// <summary>
		/// The municipality switch: the municipalities the device holds, and adding one by postcode.
		/// </summary>
		protected override void BtnMunicipio_Click(object sender, EventArgs e)
		{
			IList<Municipio> munis = MunicipiosManager.GetMunicipios();
			// With two municipalities held, items are [A, B, "Añadir municipio"]. Which 0 or 1
			// picks a municipality, and Which 2 (equal to munis.Count) opens BuscarMunicipio.
			string[] items = munis.Select(x => x.PobPro.Trim()).Concat(new[] { "Añadir municipio" }).ToArray();
			new AlertDialog.Builder(this)
				.SetTitle("Municipios")
				.SetItems(items, (object s, DialogClickEventArgs args) =>
				{
					if (args.Which < munis.Count)
					{
						Municipio muni = munis[args.Which];
						((MisarexApp)Application).SetMuniValues(muni.ID, muni.Poblacion, muni.Provincia);
						// The choice is also stored as the last municipality, as well as being set
						// on the app.
						ParametrosManager.UpdateParametro_LastMuni(muni.ID.ToString());
						CargarCategorias();
					}
					else
						StartActivity(typeof(BuscarMunicipio));
				})
				.Show();
		}

		/// <summary>
		/// "Avisar por GPS": the position's postcode, when new, not held and known to the server,
		/// offers its municipality in NuevoMunicipio.
		/// </summary>
		public async void OnLocationChanged(Location location)
		{
			MisarexApp app = (MisarexApp)Application;
			app.LastLocation = new LocationInfo(location);
			int cPostal = await Misarex.Core.Helpers.GetGeocodingLocationFromGMaps(location.Latitude, location.Longitude, Misarex.Constants.TimeoutOnline);
			// A result of zero or less means no postcode was resolved. The same postcode as the
			// last GPS fix is skipped, so staying inside one postcode offers it at most once.
			if (cPostal <= 0 || cPostal == app.CodigoPostalGPS)
				return;
			// The previous postcode is kept before it is overwritten.
			app.LastCodigoPostalGPS = app.CodigoPostalGPS;
			app.CodigoPostalGPS = cPostal;
			// Postcodes the device already holds are not offered again.
			if (CodigosPostalesManager.GetCodigoPostalPorCPostal(cPostal) != null)
				return;
			QueryServer.ExisteCP(cPostal, Misarex.Constants.TimeoutOnline, (ExisteCPResult result) =>
			{
				if (!result.Success)
					return;
				var intent = new Intent(this, typeof(NuevoMunicipio));
				intent.PutExtra("cpostal", result.CPostal);
				intent.PutExtra("poblacion", result.Poblacion);
				intent.PutExtra("provincia", result.Provincia);
				StartActivity(intent);
			});
		}

		/// <summary>
		/// Provider and status changes are ignored; only OnLocationChanged acts.
		/// </summary>
		public void OnProviderDisabled(string provider) { }
		public void OnProviderEnabled(string provider) { }
		public void OnStatusChanged(string provider, Availability status, Bundle extras) { }

		/// <summary>
		/// NuevoMunicipio hands over a detected municipality to add (oper "nuevo_municipio").
		/// </summary>
		private void AgregarMunicipio(Intent intent)
		{
			// Intents without this oper, such as the launcher's, change nothing.
			if (intent.GetStringExtra("oper") != "nuevo_municipio")
				return;
			UpdateManager.RefreshDataFromServer(intent.GetIntExtra("cpostal", 0), 10000, true, "InicioScreen", (UpdateFinishedEventArgs arg) =>
			{
				Helpers.HandleFinishedUpdate_ServerData(this, arg, (MisarexApp)Application);
				// The municipality is looked up by the postcode the update reports, arg.CPostal,
				// not by the extra that was requested. A failed update or an unknown postcode both
				// end in the alert.
				Municipio muni = arg.Success ? MunicipiosManager.GetMunicipioPorCodigoPostal(arg.CPostal, false) : null;
				if (muni != null)
				{
					((MisarexApp)Application).SetMuniValues(muni.ID, muni.Poblacion, muni.Provincia);
					CargarCategorias();
				}
				else
					Helpers.Alert(this, "Aviso", Resources.GetString(Resource.String.ErrorRefreshingData));
			});
		}
	}
}
