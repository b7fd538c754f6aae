/*
 * Binds a town's favourite infos to list rows; the list is fetched once, in the constructor,
 * through InfoManager. Each row shows the date, a type label built from TipoInfo and CategoriaID,
 * and the title. For association and shop agenda entries, building the label may look up a second
 * info to name the owner. Views are recycled, so every call resets the label text, the description
 * height and the fonts on whatever view it receives.
 */
using System.Collections.Generic;
using Android.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Misarex.BL.Managers;
using Misarex.BL;

namespace Misarex.Droid.Adapters
{

	public class FavoritosListAdapter : BaseAdapter<Info>
	{
		protected Activity context = null;
		/// <summary>
		/// Filled only by the constructor here; Count, the indexer and GetView all read it.
		/// </summary>
		protected IList<Info> Infos = null;

		//Contruye la lista
		public FavoritosListAdapter(Activity context, int muniID)
		{
			this.context = context;
			// Busca las misarex favoritos para este municipio concreto.
			this.Infos = InfoManager.GetInfosFavoritasPorMuni(muniID);
			
		}
		//Accessor
		public override Info this [int index]  {
			get {
				return this.Infos[index];
			}
		}

		#region implemented abstract members of BaseAdapter

		public override long GetItemId(int position)
		{
			// The position doubles as the id, so an id names a slot in the list, not a particular
			// info.
			return position;
		}

		public override int Count {
			get{ return this.Infos.Count; }
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{

			View view = convertView;
			if (view == null) { // no view to re-use, create new
				// Inflated with a null root, so no parent layout parameters are applied when the
				// row is created.
				view = context.LayoutInflater.Inflate (Resource.Layout.FavoritosListItem, null);
			}
			TextView txtFecha = view.FindViewById<TextView> (Resource.Id.favoritosFecha);
			TextView txtTipo = view.FindViewById<TextView> (Resource.Id.favoritosTipo);
			TextView txtDesc = view.FindViewById<TextView> (Resource.Id.favoritosDescripcion);
			ImageView imgView = view.FindViewById<ImageView>(Resource.Id.favoritosImageView);

			Info item = this.Infos [position];
			// The format gives the day without a leading zero, the month name in the current
			// culture, a four-digit year and 24-hour time, then a literal "h." because the
			// backslash escapes the h.
			txtFecha.SetText (item.Fecha.ToString ("d MMMM yyyy | HH:mm \\h."), TextView.BufferType.Normal);

			switch (item.TipoInfo) {

				// Bandos are labelled by category. An unknown category pauses an attached debugger
				// and sets no label text.
				case Constants.iTipoInfoBando: //Misarex
					switch (item.CategoriaID) {
						case Constants.iCatMisarexAyuntamiento:
							txtTipo.SetText ("BANDO Ayuntamiento", TextView.BufferType.Normal);
							break;
						case Constants.iCatMisarexPolicia:
							txtTipo.SetText ("BANDO Policía Local", TextView.BufferType.Normal);
							break;
						case Constants.iCatMisarexDefuncion:
							txtTipo.SetText ("BANDO Defunción", TextView.BufferType.Normal);
							break;
						case Constants.iCatMisarexAsociacion:
							txtTipo.SetText ("BANDO Asociación", TextView.BufferType.Normal);
							break;
						case Constants.iCatMisarexOferta:
							txtTipo.SetText ("OFERTA Comercio", TextView.BufferType.Normal);
							break;
						default:
							System.Diagnostics.Debugger.Break ();
							break;
					}
					break;
				case Constants.iTipoInfoAgenda: //Agenda
					switch (item.CategoriaID) {
						case Constants.iCatAgendaAyuntamiento:
							txtTipo.SetText ("AGENDA Ayuntamiento", TextView.BufferType.Normal);
							break;
						case Constants.iCatAgendaRecaudacion:
							txtTipo.SetText ("AGENDA Recaudación Municipal", TextView.BufferType.Normal);
							break;
						case Constants.iCatAgendaAsociacion:
							string titAge = "AGENDA Asociaciones";
							// A positive SubcategoriaID is taken as the ID of another info, whose
							// Titulo replaces the generic association name. If the lookup returns
							// null, the generic label stays.
							if (item.SubcategoriaID > 0) {
								//Cambiar el subtitulo por el Titulo de la Asociacion al que corresponde el evento
								Info inf_asocie = InfoManager.GetInfo (item.SubcategoriaID);
								if (inf_asocie != null) {
									titAge = "AGENDA " + inf_asocie.Titulo;
								}
							}
							txtTipo.SetText (titAge, TextView.BufferType.Normal);
							break;
						case Constants.iCatAgendaFiesta:
							txtTipo.SetText ("AGENDA Fiestas", TextView.BufferType.Normal);
							break;
						case Constants.iCatAgendaComercio:
							string titAgeComer = "AGENDA Comercios";
							// This is the same lookup as for associations. The shop info's Titulo
							// is used when found.
							if (item.SubcategoriaID > 0) {
								//Cambiar el subtitulo por el Titulo del Comercio al que corresponde el evento
								Info inf_comercio = InfoManager.GetInfo (item.SubcategoriaID);
								if (inf_comercio != null) {
									titAgeComer = "AGENDA " + inf_comercio.Titulo;
								}
							}
							txtTipo.SetText (titAgeComer, TextView.BufferType.Normal);
							break;
						default:
							System.Diagnostics.Debugger.Break ();
							break;
					}
					break;
				// Each of the remaining types maps to one fixed label, whatever its category.
				case Constants.iTipoInfoNoticia:
					txtTipo.SetText ("NOTICIAS", TextView.BufferType.Normal);
					break;
				case Constants.iTipoInfoServicios:
					txtTipo.SetText ("OFERTA DE EMPLEO", TextView.BufferType.Normal);
					break;
				case Constants.iTipoInfoInmueble:
					txtTipo.SetText ("ALQUILER", TextView.BufferType.Normal);
					break;
				case Constants.iTipoInfoReutilizacion:
					txtTipo.SetText ("RUTA", TextView.BufferType.Normal);
					break;
				case Constants.iTipoInfoAsociaciones:
					txtTipo.SetText ("ASOCIACIÓN", TextView.BufferType.Normal);
					break;
				case Constants.iTipoInfoComercio:
					txtTipo.SetText ("COMERCIO", TextView.BufferType.Normal);
					break;
				default:
					System.Diagnostics.Debugger.Break ();
					break;
			}

			// The image is hidden for every row in this list.
			imgView.Visibility = ViewStates.Gone;
			// An empty title collapses the description to zero height. The else branch restores
			// WrapContent because a recycled view may have been collapsed for an earlier item.
			if (string.IsNullOrEmpty (item.Titulo)) {
				txtDesc.LayoutParameters.Height = 0;
			} else {
				txtDesc.SetText (item.Titulo, TextView.BufferType.Normal);
				txtDesc.LayoutParameters.Height = ViewGroup.LayoutParams.WrapContent;
			}

			// Fonts are applied on every call, including for recycled views.
			Typefaces.Set (txtTipo, TF.Segoe, TypefaceStyle.Bold);
			Typefaces.Set (txtDesc, TF.Segoe);
			Typefaces.Set (txtFecha, TF.SegoeLight);

			return view;
		}

		#endregion
	} 
}
