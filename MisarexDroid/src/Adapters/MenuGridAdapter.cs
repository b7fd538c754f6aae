/*
 * Renders MenuGridItem entries as grid cells, each with a title, an icon and a background colour
 * that cycles with position. The constructor stores the context and the menu kind and starts
 * menu_items empty, so Count is zero until entries are added to that list. Each GetView call sets
 * the font, text, image and colour on either a recycled cell or a newly inflated one.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using Android.Views;
using Misarex.BL;
using Android.OS;
using Misarex.BL.Managers;

namespace Misarex.Droid.Adapters
{
	public class MenuGridAdapter: BaseAdapter<MenuGridItem>
	{
		/// <summary>
		/// Emergencias is the only menu kind defined.
		/// </summary>
		public enum TipoMenu
		{
			Emergencias
		}
		protected Activity context = null;
		protected IList<MenuGridItem> menu_items = null;
		protected TipoMenu tipo_menu;

		public MenuGridAdapter(Activity context, TipoMenu tipo, int idMuni) : base()
		{
			this.context = context;
			this.tipo_menu = tipo;
			this.menu_items = new List<MenuGridItem> ();

			Municipio muni = MunicipiosManager.GetMunicipio(idMuni, false);
		}
		#region implemented abstract members of BaseAdapter

		public override MenuGridItem this [int position] {
			get {
				return this.menu_items [position];
			}
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override int Count {
			get{ return this.menu_items.Count; }
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			MenuGridItem item = this.menu_items [position];

			View view = convertView;
			if (view == null) { // no view to re-use, create new
				// Inflating against the parent without attaching it applies the grid's layout
				// parameters to the cell.
				view = context.LayoutInflater.Inflate (Resource.Layout.MenuGridItem, parent, false);
			}

			LinearLayout fondo = view.FindViewById<LinearLayout> (Resource.Id.llItemFondo);
			ImageView img = view.FindViewById<ImageView> (Resource.Id.ivItemMenu);
			TextView tvTitulo = view.FindViewById<TextView> (Resource.Id.tvItemTitulo);
			Typefaces.Set (tvTitulo, TF.Segoe, TypefaceStyle.Bold);


			// Añadir titulo
			tvTitulo.SetText (item.titulo, TextView.BufferType.Normal);
			//Añadir imagen
			img.SetImageResource (item.imgRes);

			// Only two colour resources are read. The six locals fill the six-slot cycle below.
			Android.Graphics.Color color1 = this.context.Resources.GetColor (Resource.Color.colorMainAzulClaro);
			Android.Graphics.Color color2 = this.context.Resources.GetColor (Resource.Color.colorMainAzulOscuro);
			Android.Graphics.Color color3 = this.context.Resources.GetColor (Resource.Color.colorMainAzulOscuro);
			Android.Graphics.Color color4 = this.context.Resources.GetColor (Resource.Color.colorMainAzulClaro);
			Android.Graphics.Color color5 = this.context.Resources.GetColor (Resource.Color.colorMainAzulClaro);
			Android.Graphics.Color color6 = this.context.Resources.GetColor (Resource.Color.colorMainAzulOscuro);

			//Añadir cromatismo
			if (position % 6 == 0) {
				fondo.SetBackgroundColor (color1);
			} else if (position % 6 == 1) {
				fondo.SetBackgroundColor (color2);
			} else if (position % 6 == 2) {
				fondo.SetBackgroundColor (color3);
			} else if (position % 6 == 3) {
				fondo.SetBackgroundColor (color4);
			} else if (position % 6 == 4) {
				fondo.SetBackgroundColor (color5);
			} else if (position % 6 == 5) {
				fondo.SetBackgroundColor (color6);
			}
			return view;
		}

		#endregion

	}


}
