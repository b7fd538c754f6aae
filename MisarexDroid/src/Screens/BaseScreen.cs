using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Misarex.BL.Managers;

namespace Misarex.Droid.Screens
{
	/// <summary>
	/// Base of the app's screens: the shared header with the current municipality and its buttons.
	/// </summary>
	public class BaseScreen : Activity
	{
		protected void ConfigCabecera(string localClassName)
		{
			MisarexApp app = (MisarexApp)Application;
			TextView txtMunicipio = FindViewById<TextView>(Resource.Id.txtMunicipio);
			if (txtMunicipio != null)
				txtMunicipio.Text = (app.PoblacionMuni + " " + app.ProvinciaMuni).Trim();
			Button btnMunicipio = FindViewById<Button>(Resource.Id.btnMunicipio);
			if (btnMunicipio != null)
			{
				btnMunicipio.Click -= BtnMunicipio_Click;
				btnMunicipio.Click += BtnMunicipio_Click;
			}
			Button btnConfig = FindViewById<Button>(Resource.Id.btnConfig);
			if (btnConfig != null)
			{
				btnConfig.Click -= BtnConfig_Click;
				btnConfig.Click += BtnConfig_Click;
			}
			View btnEmergencias = FindViewById<View>(Resource.Id.btnEmergencias);
			if (btnEmergencias != null)
			{
				btnEmergencias.Click -= BtnEmergencias_Click;
				btnEmergencias.Click += BtnEmergencias_Click;
			}
			View btnFavoritosHdr = FindViewById<View>(Resource.Id.btnFavoritosHdr);
			if (btnFavoritosHdr != null)
			{
				btnFavoritosHdr.Click -= BtnFavoritosHdr_Click;
				btnFavoritosHdr.Click += BtnFavoritosHdr_Click;
			}
		}

		/// <summary>
		/// A category's screens: the header in the category's colour, the back button with its name, and the shared header.
		/// </summary>
		protected void ConfigCategoria(int idCat)
		{
			var cat = CategoriasManager.GetCategoriaInfo("es", idCat, ((MisarexApp)Application).CodigoMuni);
			if (!string.IsNullOrEmpty(cat.Color))
				FindViewById(Resource.Id.header).SetBackgroundColor(Color.ParseColor("#" + cat.Color));
			var btnAtras = FindViewById<Button>(Resource.Id.btnAtras);
			btnAtras.Text = cat.Nombre;
			btnAtras.Click += delegate { OnBackPressed(); };
			Typefaces.Set(btnAtras, TF.BebasNeue);
			ConfigCabecera(LocalClassName);
		}

		/// <summary>
		/// The municipality button leads home, where the municipality is chosen.
		/// </summary>
		protected virtual void BtnMunicipio_Click(object sender, System.EventArgs e)
		{
			var intent = new Intent(this, typeof(InicioScreen));
			intent.SetFlags(ActivityFlags.ClearTop);
			StartActivity(intent);
		}

		/// <summary>
		/// The settings button opens the settings.
		/// </summary>
		private void BtnConfig_Click(object sender, System.EventArgs e)
		{
			StartActivity(typeof(AjustesScreen));
		}

		/// <summary>
		/// The emergency phones of the current municipality.
		/// </summary>
		private void BtnEmergencias_Click(object sender, System.EventArgs e)
		{
			StartActivity(typeof(EmergenciasScreen));
		}

		/// <summary>
		/// The favourites of the current municipality.
		/// </summary>
		private void BtnFavoritosHdr_Click(object sender, System.EventArgs e)
		{
			var intent = new Intent(this, typeof(FavoritosScreen));
			intent.PutExtra("MunicipioID", ((MisarexApp)Application).CodigoMuni);
			StartActivity(intent);
		}
	}
}
