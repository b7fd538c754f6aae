/*
 * Builds the home menu of categories for one town and language, and renders them as coloured rows.
 * The constructor fills in missing sort orders, sorts the categories and filters them, all once.
 * GetView then shows each item's icon, name, unread badge and background colour. InicioListItem is
 * the flat row model copied from each kept category.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using Android.Views;
using Android.App;
using Misarex.BL;
using Misarex.BL.Managers;
using Android.OS;
using System.Linq;

namespace Misarex.Droid.Adapters
{
	public class InicioListItem
	{
		public int idMuni { get; set;}
		public int idCat { get; set;}
		public sbyte tipoInfo { get; set;}
		public string titulo { get; set;}
		public string color { get; set;}
		public int unreadCount { get; set; }
		public int icoID { get; set; }

		public InicioListItem(int idMuni, sbyte tipoInfo, int idCat, string titulo, string color, int unreadCount, int icoID)
		{
			this.idMuni = idMuni;
			this.tipoInfo = tipoInfo;
			this.idCat = idCat;
			this.titulo = titulo;
			this.color = color;
			this.unreadCount = unreadCount;
			this.icoID = icoID;
		}

	}

	public class InicioListAdapter : BaseAdapter<InicioListItem>
	{
		protected Activity context = null;
		protected IList <InicioListItem> ListItems;
		protected int IdMuni;
		private readonly int screenWitdh;

		//Contruye la lista
		public InicioListAdapter(Activity context, string lng, int idMuni)
		{
			this.context = context;
            this.IdMuni = idMuni;
			this.screenWitdh = Droid.Helpers.pxToDp ( context.Resources.DisplayMetrics.WidthPixels) ;
			this.ListItems = new List<InicioListItem> ();

            IList<CategoriaInfo> cat_padres = CategoriasManager.GetListaCategoriasInfoPorCategoriaPadre(lng, 0, idMuni);

            foreach (CategoriaInfo cat in cat_padres) {
				// An Orden of 0 means no explicit order. The default then comes from iCatOrdenDef
				// indexed by ID2, or is 999 when ID2 is past the table's end. For example, with a
				// ten-entry table, ID2 4 gets iCatOrdenDef[4], while ID2 12 gets 999 and sorts
				// after any smaller order.
				if (cat.Orden == 0) {
					cat.Orden = (Constants.iCatOrdenDef.Length > cat.ID2) ? Constants.iCatOrdenDef [cat.ID2] : 999;
				}
			}

            bool hayMunicipios = MunicipiosManager.HayMunicipios();
            // Ties on Orden are broken by ID2, so equal orders still come out in a fixed sequence.
            foreach (CategoriaInfo cat in cat_padres.OrderBy(x => x.Orden).ThenBy(x => x.ID2)) {
				// Only active categories are shown, and only when they have infos. The exception
				// is incidents and pets, which are also listed empty whenever any town exists.
				if (cat.Activo && (cat.InfoCount > 0 || ((hayMunicipios && (cat.ID2 == Misarex.Constants.IdCatIncidencias || cat.ID2 == Misarex.Constants.IdCatMascotas))))) {
					this.ListItems.Add (new InicioListItem(idMuni, cat.TipoInfo, cat.ID2, cat.Nombre, cat.Color, cat.UnreadCount, cat.IcoID));
				}
			}

		}
		#region implemented abstract members of BaseAdapter

		public override InicioListItem this[int position] 
		{
			get 
			{
				return this.ListItems[position];
			}
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override int Count {
			get {
				return this.ListItems.Count;
			}
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			InicioListItem item = this.ListItems [position];
			
			View view = convertView;
			if (view == null) { // no view to re-use, create new
				// Inflating against the parent without attaching it gives the row the parent's
				// layout parameters.
				view = context.LayoutInflater.Inflate (Resource.Layout.InicioListItem, parent, false);
			} 

			ImageView img = view.FindViewById<ImageView> (Resource.Id.ivItemInicio);
			TextView tvTitulo = view.FindViewById<TextView> (Resource.Id.tvItemTitulo);
			TextView tvUnreadCount = view.FindViewById<TextView> (Resource.Id.tvUnreadCount);
			
			// The icon is a drawable resource ID carried over from the category.
			img.SetImageResource (item.icoID);
			tvTitulo.SetText (ListItems [position].titulo, TextView.BufferType.Normal);
			Typefaces.Set(tvTitulo, TF.BebasNeue);
			int count = this.ListItems [position].unreadCount;

			// Invisible rather than Gone keeps the badge's space in the layout when there is
			// nothing unread.
			if (count > 0) {
				tvUnreadCount.SetText (count.ToString(), TextView.BufferType.Normal);
				tvUnreadCount.Visibility = ViewStates.Visible;

			} else {
				tvUnreadCount.Visibility = ViewStates.Invisible;
			}

			Android.Graphics.Color bg;
			// A category colour is stored as hex digits without the '#'; for example, "FF8800"
			// becomes "#FF8800". ParseColor throws on text it cannot parse.
			if (!string.IsNullOrEmpty (item.color)) {
				bg = Android.Graphics.Color.ParseColor ("#" + item.color);
			} else {
				//El color predeterminado es el 1er color, Avisos misarex
				switch (item.tipoInfo) {
				case Constants.iTipoInfoBando: //Misarex
					bg = context.Resources.GetColor (Resource.Color.colorAvisosMisarex);
					break;
				case Constants.iTipoInfoAgenda: //Agenda
					bg = context.Resources.GetColor (Resource.Color.colorAvisosAgenda);
					break;
				case Constants.iTipoInfoComercio: //Comercio
					bg = context.Resources.GetColor (Resource.Color.colorAvisosComerciales);
					break;
				case Constants.iTipoInfoNoticia: //Noticias
					bg = context.Resources.GetColor (Resource.Color.colorAvisosNoticias);
					break;
				case Constants.iTipoInfoServicios: //Ofertas de empleo
					bg = context.Resources.GetColor (Resource.Color.colorAvisosOfertaempleo);
					break;
				case Constants.iTipoInfoInmueble: //Alquileres
					bg = context.Resources.GetColor (Resource.Color.colorAvisosAlquiler);
					break;
				case Constants.iTipoInfoReutilizacion: //Reutilizacion
					bg = context.Resources.GetColor (Resource.Color.colorReutilizacion);
					break;
				case Constants.iTipoInfoAsociaciones: //Asociaciones
					bg = context.Resources.GetColor (Resource.Color.colorAvisosAsociaciones);
					break;
				case Constants.iTipoInfoRecursos: //Recursos
					bg = context.Resources.GetColor (Resource.Color.colorRecursos);
					break;
				case Constants.iTipoInfoImagenTemporal: //Galeria
					bg = context.Resources.GetColor (Resource.Color.colorImagenesTemporales);
					break;
				// The Categoria type and any unknown type share the Misarex colour.
				case Constants.iTipoInfoCategoria:
				default:
					bg = context.Resources.GetColor (Resource.Color.colorAvisosMisarex);
					break;
				}
			}
			// The background is set on every call, so a recycled row never keeps the previous
			// item's colour.
			view.SetBackgroundColor (bg);

			return view;
		}

		#endregion
	}
}
