using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Misarex.BL;
using Misarex.BL.Managers;
using Misarex.Droid.Adapters;

namespace Misarex.Droid.Screens
{
	/// <summary>
	/// The pets the municipality published (its category-8 infos), newest first, as a grid of
	/// photos; a tap shows one. AvisoDialogo opens it on one pet (InfoID), and then Back goes home.
	/// </summary>
	[Activity(Label = "MascotasListado", Theme = "@android:style/Theme.NoTitleBar", ScreenOrientation = ScreenOrientation.Portrait)]
	public class MascotasListado : BaseScreen
	{
		private const int NUM_COLS = 2;
		protected IList<Info> infos;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.mascotas_listado);

			ConfigCategoria((int)TipoCategoria.Mascotas);

			infos = InfoManager.GetInfosPorMuniTipoInfo(Intent.GetIntExtra("MunicipioID", -1), (sbyte)TipoCategoria.Mascotas).OrderByDescending(x => x.Fecha).ToList();
			var adapter = new MascotasListadoAdapter(NUM_COLS, infos);
			adapter.ItemClick += (sender, position) => MostrarMascota(infos[position]);
			var grid = FindViewById<RecyclerView>(Resource.Id.grid_view);
			grid.SetLayoutManager(new GridLayoutManager(this, NUM_COLS));
			grid.SetAdapter(adapter);

			var aviso = infos.FirstOrDefault(x => x.ID == Intent.GetIntExtra("InfoID", -1));
			if (aviso != null)
				MostrarMascota(aviso);
		}

		/// <summary>
		/// The pet's notice, which is then read; "Ver mapa" shows where it was seen.
		/// </summary>
		private void MostrarMascota(Info info)
		{
			Misarex.Core.Helpers.SetInfoToLeido(info);
			string texto = info.Fecha.ToString("dd/MM/yyyy HH:mm") + "\n\n" + info.Texto
				+ (string.IsNullOrEmpty(info.Telefono) ? "" : "\n\nTeléfono: " + info.Telefono);
			if (string.IsNullOrEmpty(info.LatGps) || string.IsNullOrEmpty(info.LngGps))
			{
				Helpers.Alert(this, info.Titulo, texto);
				return;
			}
			Helpers.Alert(this, info.Titulo, texto, true, "Ver mapa", "Cerrar", (res) =>
			{
				if (res == Result.Ok)
					StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("geo:" + info.LatGps + "," + info.LngGps)));
			});
		}

		public override void OnBackPressed()
		{
			if (Intent.GetBooleanExtra("returnToInicio", false))
			{
				var intent = new Intent(this, typeof(InicioScreen));
				intent.SetFlags(ActivityFlags.ClearTop);
				StartActivity(intent);
			}
			base.OnBackPressed();
		}
	}
}
