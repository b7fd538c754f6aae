using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using Misarex.BL;
using Misarex.BL.Managers;
using Misarex.Droid.Adapters;

namespace Misarex.Droid.Screens
{
	/// <summary>
	/// Home: the categories of the current municipality with their unread counts.
	/// </summary>
	[Activity(Label = "@string/ApplicationName", Theme = "@android:style/Theme.NoTitleBar", ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTop)]
	public class InicioScreen : BaseScreen
	{
		private ListView lvCategorias;
		private SwipeRefreshLayout swipeRefreshLayout;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.inicio);
			lvCategorias = FindViewById<ListView>(Resource.Id.MenuListView);
			swipeRefreshLayout = FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);
			lvCategorias.ItemClick += (object sender, AdapterView.ItemClickEventArgs e) =>
				AbrirCategoria(((InicioListAdapter)lvCategorias.Adapter)[e.Position].idCat);
			swipeRefreshLayout.Refresh += (object sender, EventArgs e) =>
			{
				UpdateManager.RefreshDataFromServer(0, 10000, false, "PullToRefresh", (UpdateFinishedEventArgs arg) =>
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
			UpdateManager.UpdateFinished += HandleFinishedUpdate;
			CargarCategorias();
		}

		protected override void OnPause()
		{
			UpdateManager.UpdateFinished -= HandleFinishedUpdate;
			base.OnPause();
		}

		private void CargarCategorias()
		{
			ConfigCabecera(LocalClassName);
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
				case Misarex.Constants.IdCatContactos:
					screen = typeof(ContactosScreen);
					break;
				case Misarex.Constants.IdCatGuiaComercial:
					screen = typeof(ComerciosScreen);
					break;
				case Misarex.Constants.IdCatAsociaciones:
					screen = typeof(AsociacionesScreen);
					break;
			}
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
			RunOnUiThread(CargarCategorias);
		}

		/// <summary>
		/// The municipality switch: the municipalities the device holds, and adding one by postcode.
		/// </summary>
		protected override void BtnMunicipio_Click(object sender, EventArgs e)
		{
			IList<Municipio> munis = MunicipiosManager.GetMunicipios();
			string[] items = munis.Select(x => x.PobPro.Trim()).Concat(new[] { "Añadir municipio" }).ToArray();
			new AlertDialog.Builder(this)
				.SetTitle("Municipios")
				.SetItems(items, (object s, DialogClickEventArgs args) =>
				{
					if (args.Which < munis.Count)
					{
						Municipio muni = munis[args.Which];
						((MisarexApp)Application).SetMuniValues(muni.ID, muni.Poblacion, muni.Provincia);
						ParametrosManager.UpdateParametro_LastMuni(muni.ID.ToString());
						CargarCategorias();
					}
					else
						StartActivity(typeof(BuscarMunicipio));
				})
				.Show();
		}

		/// <summary>
		/// NuevoMunicipio hands over a detected municipality to add (oper "nuevo_municipio").
		/// </summary>
		private void AgregarMunicipio(Intent intent)
		{
			if (intent.GetStringExtra("oper") != "nuevo_municipio")
				return;
			UpdateManager.RefreshDataFromServer(intent.GetIntExtra("cpostal", 0), 10000, true, "InicioScreen", (UpdateFinishedEventArgs arg) =>
			{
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
