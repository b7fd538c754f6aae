/*
 * Loads a list of InfoMini rows for one of several list layouts and binds each row to its views.
 * The list is chosen by the layout resource ID passed to the constructor. FillAdapterAsync picks
 * the data source on a thread-pool thread and stores the result in infos, and Count, the indexer
 * and GetView all read infos, so that call must finish before the list asks for rows. GetView
 * switches on the same layout ID to choose a BuildView method. The Asociaciones and Comercios rows
 * also carry a star button that adds the info ID to, or removes it from, the '#'-separated
 * subscription preference of its municipality.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Text.RegularExpressions;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using ModernHttpClient;
using Android.Util;

using Square.Picasso;

using Misarex.Core;
using Misarex.Droid.AL;
using Misarex.BL;
using Misarex.BL.Managers;
using Misarex.DL;



namespace Misarex.Droid.Adapters
{

	/// <summary>
	/// A BaseAdapter whose row layout decides both which rows are loaded and how each row is drawn.
	/// State set in the constructor stays fixed; infos, idCatFirst and the star handler map change
	/// as rows are loaded and bound.
	/// </summary>
	public class GenericListAdapter : BaseAdapter<InfoMini>
	{

		/// <summary>
		/// Used to inflate rows, read resources and preferences, run Picasso loads and show alerts,
		/// so it must be a live Activity while the list is shown.
		/// </summary>
		protected Activity context = null;
		/// <summary>
		/// Stays null until FillAdapterAsync assigns it, and stays null for a layout that
		/// FillAdapterAsync does not handle. It can be a deferred LINQ chain, which Count() and
		/// ElementAt walk again on every call.
		/// </summary>
		protected IEnumerable<InfoMini> infos = null;
		/// <summary>
		/// Language code passed to every CategoriasManager lookup.
		/// </summary>
		private string lng;
		/// <summary>
		/// Layout resource ID: it selects the data source in FillAdapterAsync, is inflated for new
		/// rows in GetView and selects the BuildView method.
		/// </summary>
		private int idLayout;
		private int muniID;
		/// <summary>
		/// Read only by the two event and bando layouts, where it is passed with muniID to
		/// GetInfosPorMuniAsoc.
		/// </summary>
		private int infoID;
		/// <summary>
		/// Parent category whose children the two Contactos loaders list.
		/// </summary>
		private int catID;
		/// <summary>
		/// Lowercase text filter; an empty or whitespace value turns text filtering off in
		/// GetGenericFilteredNotifInfoList.
		/// </summary>
		private string filtro;
		/// <summary>
		/// Optional filters, with 0 meaning none: tipo1 is matched against the row's category and
		/// tipo2 against its subcategory, and in the Agenda layout a non-zero tipo1 selects the
		/// other agenda query.
		/// </summary>
		private int tipo1;
		private int tipo2;
		/// <summary>
		/// ID2 of the first child category seen by GetInfoList_Contactos, used as the base of the
		/// row color index in BuildView_Contactos.
		/// </summary>
		private int idCatFirst;
		// The star handler each recycled button carries now.
		private readonly Dictionary<View, EventHandler> starClicks = new Dictionary<View, EventHandler>();

		/// <summary>
		/// filtro is lowered here, so it must not be null.
		/// </summary>
		public GenericListAdapter(Activity context, string lng, int muniID, int infoID, int catID, int idLayout, string filtro = "", int tipo1 = 0, int tipo2 = 0)
		{
			this.context = context;
			this.lng = lng;
			this.idLayout = idLayout;
			this.muniID = muniID;
			this.infoID = infoID;
			this.catID = catID;
			this.filtro = filtro.ToLower();
			this.tipo1 = tipo1;
			this.tipo2 = tipo2;
		}

		/// <summary>
		/// The switch runs inside Task.Run, so every database and manager call here happens off the
		/// UI thread. infos is assigned from that thread, and the caller must await this before
		/// refreshing the list. A layout with no matching case leaves infos as it was.
		/// </summary>
		public async Task FillAdapterAsync ()
		{
			await Task.Run (() => {
				// The subscription preference wrapped in '#' on both sides, so a lookup for "#" +
				// id + "#" also matches the first and last ID in the list.
				string notif = "#" + Helpers.GetPrefNotif(context, muniID) + "#";
				switch (idLayout)
				{
					// The Agenda loader takes the notif string and does its own read marking, for
					// unread rows only.
					case Resource.Layout.list_item_info_agenda: 
						{
							infos = GetInfoList_Agenda (notif);
							break;
						}
					case Resource.Layout.list_item_images_asoc: 
						{
							// Associations and shops share the filtered loader and differ only in
							// the info type passed to it.
							infos = GetGenericFilteredNotifInfoList (Constants.iTipoInfoAsociaciones);
							// ToList enumerates the list now, so PlanificarSetLeido gets a
							// concrete list even when infos is a deferred query.
							Helpers.PlanificarSetLeido (infos.ToList (), context);
							break;
						}
					case Resource.Layout.list_item_images_asoc_eventos_bando: 
					case Resource.Layout.list_item_images_comercios_eventos_oferta: 
						{
							// Both layouts list the infos that GetInfosPorMuniAsoc returns for
							// this municipality and infoID.
							infos = MisarexDatabase.GetInfosPorMuniAsoc (muniID, infoID).Select(x => new InfoMini(x));
							Helpers.PlanificarSetLeido (infos.ToList (), context);
							break;
						}
					case Resource.Layout.list_item_info_misarex: 
						{
							infos = MisarexDatabase.GetInfoMisarexPorMuni (muniID, notif).Select(x => new InfoMini(x));
							Helpers.PlanificarSetLeido (infos.ToList (), context);
							break;
						}
					case Resource.Layout.list_item_images_comercios: 
						{
							infos = GetGenericFilteredNotifInfoList (Constants.iTipoInfoComercio);
							Helpers.PlanificarSetLeido (infos.ToList (), context);
							break;
						}
					// The two contact layouts are paired crosswise: contactos_2 loads through
					// GetInfoList_Contactos and contactos through GetInfoList_Contactos2, and
					// GetView pairs their builders the same way. Neither case passes its rows to
					// PlanificarSetLeido.
					case Resource.Layout.list_item_images_contactos_2: 
						{
							infos = GetInfoList_Contactos ();
							break;
						}
					case Resource.Layout.list_item_images_contactos: 
						{
							infos = GetInfoList_Contactos2 (); 
							break;
						}
					case Resource.Layout.list_item_images_empleo_chico: 
						{
							infos = GetInfoList_Empleo ();
							Helpers.PlanificarSetLeido (infos.ToList (), context);
							break;
						}
					case Resource.Layout.list_item_info_noticias: 
						{
							infos = InfoManager.GetInfoNoticiasPorMuni(muniID).Select(x => new InfoMini(x));
							Helpers.PlanificarSetLeido (infos.ToList (), context);
							break;
						}
					case Resource.Layout.list_item_images_rutas: 
						{
							infos = GetInfoList_Rutas ();
							Helpers.PlanificarSetLeido (infos.ToList (), context);
							break;
						}
					case Resource.Layout.list_item_images_vivienda: 
						{
							infos = GetInfoList_Vivienda ();
							Helpers.PlanificarSetLeido (infos.ToList (), context);
							break;
						}

				}
			});
		}

		/// <summary>
		/// Lists the child categories of catID as rows, skipping those whose InfoCount is 0. Rows
		/// come back in the order the manager returns them, and idCatFirst is set as a side effect
		/// for row coloring.
		/// </summary>
		private IEnumerable<InfoMini> GetInfoList_Contactos ()
		{
			// Obtenemos la lista
			List<InfoMini> infos = new List<InfoMini>();

			var lista = CategoriasManager.GetListaCategoriasInfoPorCategoriaPadre (lng, catID, muniID);
			if (lista.Count > 0)
			{
				// Taken from the first child before any filtering, so it is set even when that
				// child gives no row.
				idCatFirst = lista [0].ID2;
				foreach (var cat in lista)
				{
					// A child with ID2 303 never becomes a row; instead it starts
					// BorrarInfoCatAsociaciones on a new thread, which this method does not wait
					// for.
					if (cat.ID2 == 303)
					{
						new System.Threading.Thread(() => {
							Misarex.Core.Helpers.BorrarInfoCatAsociaciones();
						}).Start();
					}
					else if (cat.InfoCount > 0)
					{
						// Category rows pass 0 as the first argument and the category ID as the
						// third.
						infos.Add(new InfoMini (0, muniID, cat.ID2, cat.Nombre, cat.IcoID, 0, 0));
					}
				}
			}
			return infos;
		}

		/// <summary>
		/// Builds a sorted list for one category level. With no children it lists catID's own
		/// infos. Otherwise each child becomes either its single info or a category row, and a
		/// child named "otros" or "otras" that holds more than one info is held back and placed
		/// last.
		/// </summary>
		private IEnumerable<InfoMini> GetInfoList_Contactos2 ()
		{
			// Obtenemos la lista
			List<InfoMini> infos = new List<InfoMini>();

			// Compruebo si tiene subcategorias.
			var lista = CategoriasManager.GetListaCategoriasInfoPorCategoriaPadre(lng, catID, muniID).OrderBy(x => x.Nombre).ToList();
			// An empty child list means catID is a leaf. If the category exists its infos are
			// listed by title; if it does not, the list stays empty.
			if (lista.Count == 0)
			{
				// No tiene subcategorias, miro si la categoria es info tb.
				var cat = CategoriasManager.GetCategoria (lng, catID);
				if (cat != null)
				{
					// La cat de nivel 1 tiene info          
					var lstInfos = InfoManager.GetInfosPorMuniCat(muniID, catID);
					// Info rows pass the info ID first and 0 as the third argument, the reverse of
					// category rows, and they carry the info's icon, image count and gallery
					// version.
					infos.AddRange (lstInfos.Select(x => new InfoMini(x.ID, x.MunicipioID, 0, x.Titulo, x.icoCatID, x.NumImages, x.VGallery)).OrderBy(x => x.titulo)); 
				}
				return infos;
			}

			// Tiene subcategorias
			InfoMini infoOtros = null;

			// A child that has no info of its own and no info below it (both counts 0) gives no
			// row.
			foreach (var cat in lista)
			{
				if (cat.InfoCountInCat > 0)
				{
					// Categoria con info propia.
					// Reviso si solo tiene 1 info, en tal caso la mostramos directamente.
					var lstInfos = InfoManager.GetInfosPorMuniCat(muniID, cat.ID2);
					// A child holding exactly one info is shown as that info, so tapping it can
					// open the info without going through a one-item list.
					if (lstInfos.Count == 1)
					{
						var i = lstInfos [0];
						infos.Add(new InfoMini(i.ID, i.MunicipioID, 0, i.Titulo, i.icoCatID, i.NumImages, i.VGallery));
					}
					else if (cat.Nombre.ToLower() == "otros" || cat.Nombre.ToLower() == "otras")
					{
						// Siempre va el ultimo
						infoOtros = new InfoMini(0, muniID, cat.ID2, cat.Nombre, cat.IcoID, 0, 0);
					}
					else
					{
						// Any other child with its own infos is shown as a category row for the
						// user to open.
						infos.Add(new InfoMini (0, muniID, cat.ID2, cat.Nombre, cat.IcoID, 0, 0));
					}
				}
				else if (cat.InfoCount > 0)
				{
					// Categoria SIN info propia pero con subcategorias que tienen info.
					infos.Add(new InfoMini (0, muniID, cat.ID2, cat.Nombre, cat.IcoID, 0, 0));
				}
			}

			// For example, children "Bomberos", "Otros" and "Ayuda", each with several infos, come
			// out as Ayuda, Bomberos, Otros: the held-back row is appended after the sort.
			if (infoOtros == null)
				return infos.OrderBy (x => x.titulo);

			var infosList = infos.OrderBy(x => x.titulo).ToList();
			infosList.Add (infoOtros);

			return infosList;
		}

		/// <summary>
		/// Employment infos of this municipality, newest fecha first. A non-zero tipo1 keeps only
		/// rows whose idCat equals it.
		/// </summary>
		private IEnumerable<InfoMini> GetInfoList_Empleo ()
		{
			// Obtenemos la lista
			if (tipo1 == 0)
				return InfoManager.GetInfosPorMuniTipoInfo(muniID, (sbyte)Info.TiposInfo.Empleo).Select (x => new InfoMini(x)).OrderByDescending (x => x.fecha);
			else
				return InfoManager.GetInfosPorMuniTipoInfo(muniID, (sbyte)Info.TiposInfo.Empleo).Select (x => new InfoMini(x)).Where (x => x.idCat == tipo1).OrderByDescending (x => x.fecha).ToList ();
		}

		/// <summary>
		/// Route infos, newest first. tipo1 filters by idCat and tipo2 by idSubCat, and they
		/// combine with AND when both are positive.
		/// </summary>
		private IEnumerable<InfoMini> GetInfoList_Rutas ()
		{
			// Obtenemos la lista
			if (tipo1 > 0 && tipo2 > 0)
				return InfoManager.GetInfosPorMuniTipoInfo(muniID, (sbyte)Info.TiposInfo.Ruta).Select (x => new InfoMini(x)).Where (x => x.idCat == tipo1 && x.idSubCat == tipo2).OrderByDescending (x => x.fecha);
			else if (tipo1 > 0)
				return InfoManager.GetInfosPorMuniTipoInfo(muniID, (sbyte)Info.TiposInfo.Ruta).Select (x => new InfoMini(x)).Where (x => x.idCat == tipo1).OrderByDescending (x => x.fecha);
			else if (tipo2 > 0)
				return InfoManager.GetInfosPorMuniTipoInfo(muniID, (sbyte)Info.TiposInfo.Ruta).Select (x => new InfoMini(x)).Where (x => x.idSubCat == tipo2).OrderByDescending (x => x.fecha);
			else
				return InfoManager.GetInfosPorMuniTipoInfo(muniID, (sbyte)Info.TiposInfo.Ruta).Select (x => new InfoMini(x)).OrderByDescending (x => x.fecha);
		}

		/// <summary>
		/// Housing infos, newest first; a non-zero tipo1 keeps only rows whose idCat matches.
		/// </summary>
		private IEnumerable<InfoMini> GetInfoList_Vivienda ()
		{
			// Obtenemos la lista
			if (tipo1 == 0)
				return InfoManager.GetInfosPorMuniTipoInfo(muniID, (sbyte)Info.TiposInfo.Vivienda).Select (x => new InfoMini(x)).OrderByDescending (x => x.fecha);
			else
				return InfoManager.GetInfosPorMuniTipoInfo(muniID, (sbyte)Info.TiposInfo.Vivienda).Select (x => new InfoMini(x)).Where (x => x.idCat == tipo1).OrderByDescending (x => x.fecha);
		}

		/// <summary>
		/// With tipo1 0 the list is the current agenda: unread rows first, then read ones, each
		/// group in query order. With tipo1 set, GetInfoAgendaOldPorMuni supplies the list in query
		/// order and nothing is marked read.
		/// </summary>
		private IEnumerable<InfoMini> GetInfoList_Agenda(string notif)
		{
			// Obtenemos la lista
			if (tipo1 == 0)
			{
				// ToList fixes the rows here so the two Where filters below and the read marking
				// all see the same InfoMini objects.
				var agenda = MisarexDatabase.GetInfoAgendaPorMuni(muniID, notif).Select (x => new InfoMini(x)).ToList();
				var noLeidos = agenda.Where (x => x.Leido == false).ToList();
				var leidos = agenda.Where (x => x.Leido);
				// Only the rows still unread are passed to PlanificarSetLeido.
				Helpers.PlanificarSetLeido (noLeidos, context);
				// Union drops duplicates by equality. Because noLeidos and leidos are disjoint on Leido, the
				// effect here is to concatenate unread items before read ones.
				return noLeidos.Union (leidos);
			}
			else
				return MisarexDatabase.GetInfoAgendaOldPorMuni(muniID, notif).Select (x => new InfoMini(x)).ToList();
		}

		/// <summary>
		/// Loads the infos of one info type (the sbyte argument) and applies the text filter and
		/// the tipo1 category filter. Rows whose ID is in the subscription preference come first,
		/// in database order, followed by the rest sorted by title.
		/// </summary>
		private IEnumerable<InfoMini> GetGenericFilteredNotifInfoList(sbyte idCat)
		{
			// Lowered again here as well as in the constructor, so the match below is on lowercase
			// text.
			filtro = filtro.ToLower ();

			List<InfoMini> infosSub = new List<InfoMini>();
			List<InfoMini> infos = new List<InfoMini>();
			string notif = "#" + Helpers.GetPrefNotif(context, muniID) + "#";

			var listaBD = InfoManager.GetInfosPorMuniTipoInfo (muniID, idCat);
			foreach (Info info in listaBD)
			{
				bool add = true;

				// Filtrar por texto
				if (string.IsNullOrWhiteSpace (filtro) == false)
				{
					// PrepareRegexForDiacritics turns the filter text into a pattern, which is
					// then matched anywhere in the lowercased title, ignoring case.
					string p = Misarex.Core.Helpers.PrepareRegexForDiacritics(filtro);
					if (Regex.IsMatch (info.Titulo.ToLower (), p, RegexOptions.IgnoreCase) == false)
						add = false;
				}

				// Filtrar por catogoria
				if (tipo1 > 0 && info.CategoriaID != tipo1)
					add = false;

				// Anadir
				if (add)
				{
					// Miramos primero las info que ya tenemos notificación activa, para ir arriba del todo
					if (notif.Contains ("#" + info.ID.ToString () + "#"))
						infos.Add (new InfoMini (info));
					else
						infosSub.Add (new InfoMini (info));
				}
			}               

			// Union keeps the subscribed rows first and appends the title-sorted rest; it also
			// removes any row equal to one already yielded.
			return infos.Union(infosSub.OrderBy(x => x.titulo));
		}

		/// <summary>
		/// ElementAt walks the sequence from the start unless it is a list, and it throws if index
		/// is out of range or infos is null.
		/// </summary>
		public override InfoMini this[int index]
		{
			get { return infos.ElementAt(index); }
		}

		/// <summary>
		/// The position itself is the ID, so IDs are not stable when the list content changes.
		/// </summary>
		public override long GetItemId(int position)
		{
			return position;
		}

		/// <summary>
		/// Throws if infos is still null, which is why FillAdapterAsync must finish before the list
		/// is shown.
		/// </summary>
		public override int Count
		{
			get { return infos.Count(); }
		}

		/// <summary>
		/// Reuses convertView when the list supplies one, so each BuildView method must set, or
		/// reset, every view it touches. A layout missing from the switch is returned inflated but
		/// unbound.
		/// </summary>
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			// attachToRoot is false because the ListView adds the row to parent itself.
			View view = convertView != null ? convertView :
				context.LayoutInflater.Inflate (idLayout, parent, false);

			// Read once here and handed to the builder, so the builder never indexes infos itself.
			var info = infos.ElementAt (position);
			switch (idLayout)
			{
				case Resource.Layout.list_item_info_agenda:	{ BuildView_Agenda (info, view);	break; }
				case Resource.Layout.list_item_images_asoc: { BuildView_Asociaciones (info, view); break; }
				case Resource.Layout.list_item_images_asoc_eventos_bando:
				case Resource.Layout.list_item_images_comercios_eventos_oferta: { BuildView_Asociaciones_Eventos (info, view); break; }
				case Resource.Layout.list_item_info_misarex: { BuildView_Misarex (info, view); break; }
				case Resource.Layout.list_item_images_comercios: { BuildView_Comercios (info, view); break; }
				case Resource.Layout.list_item_images_contactos: { BuildView_Contactos2 (info, view); break; }
				case Resource.Layout.list_item_images_contactos_2: { BuildView_Contactos (info, view); break; }
				case Resource.Layout.list_item_images_empleo_chico: { BuildView_Empleo (info, view); break; }
				case Resource.Layout.list_item_info_noticias: { BuildView_Noticias (info, view); break; }
				case Resource.Layout.list_item_images_rutas: { BuildView_Rutas (info, view); break; }
				case Resource.Layout.list_item_images_vivienda: { BuildView_Vivienda (info, view); break; }
			}

			return view;
		}

		#region Vistas

		/// <summary>
		/// Binds an agenda row: date range text, unread marker, title, a category label and icon,
		/// and an image loaded by Picasso when the row or its owning association or shop has one.
		/// </summary>
		private void BuildView_Agenda(InfoMini info, View view)
		{
			// Info del evento: titulo y categoria
			var infoEvento = view.FindViewById (Resource.Id.events_texto_info_evento) as TextView;
			var tCat = view.FindViewById (Resource.Id.events_item_tipo) as TextView;
			var tTit = view.FindViewById (Resource.Id.events_item_titulo) as TextView;
			var ivEvent = view.FindViewById (Resource.Id.events_image_evento) as ImageView;
			// A load still pending for the row this view showed before must not land on this one.
			Picasso.With(context).CancelRequest(ivEvent);

			// Set for every row, since the loads below crop into a fixed square and a recycled
			// view keeps its scale type.
			ivEvent.SetScaleType(ImageView.ScaleType.CenterInside);

			// fechaEventoFin equal to DateTime.MinValue means the event has no end. Only the start
			// is shown then, with its time appended unless it is exactly 00:00.
			if (info.fechaEventoFin == DateTime.MinValue)
			{
				string fechaEvento = info.fechaEvento.ToString ("d MMM yyyy");
				string horaEvento = info.fechaEvento.ToString ("HH:mm");
				if (horaEvento != "00:00")
					fechaEvento += " " + horaEvento;
				
				infoEvento.SetText (fechaEvento, TextView.BufferType.Normal);
			}
			else
			{
				// Comparing the yyyyMMdd strings tells whether start and end fall on the same day;
				// if so the row shows the day once with both times, otherwise a "Del … al …" range
				// with full dates.
				if (info.fechaEvento.ToString ("yyyyMMdd") == info.fechaEventoFin.ToString ("yyyyMMdd"))
					infoEvento.SetText (info.fechaEvento.ToString ("d MMM") + " de " + info.fechaEvento.ToString ("HH:mm") + " a " + info.fechaEventoFin.ToString ("HH:mm") + " horas", TextView.BufferType.Normal);
				else
				{
					string fechaEvento = info.fechaEvento.ToString ("d MMM yyyy");
					string horaEvento = info.fechaEvento.ToString ("HH:mm");
					if (horaEvento != "00:00")
						fechaEvento += " " + horaEvento;
					string fechaEventoFin = info.fechaEventoFin.ToString ("d MMM yyyy");
					string horaEventoFin = info.fechaEventoFin.ToString ("HH:mm");
					if (horaEventoFin != "00:00")
						fechaEventoFin += " " + horaEventoFin;
					
					infoEvento.SetText ("Del " + fechaEvento + " al " + fechaEventoFin, TextView.BufferType.Normal);
				}
			}

			// The marker is shown for unread rows and taken out of the layout for read ones.
			var etTieneNuevo = view.FindViewById (Resource.Id.events_item_tiene_nuevo);
			etTieneNuevo.Visibility = info.Leido ? ViewStates.Gone : ViewStates.Visible;

			if (string.IsNullOrEmpty (info.titulo))
				tTit.LayoutParameters.Height = 0;
			else
			{
				// The title height is set back to WrapContent after text is set, because an
				// earlier empty-title row may have left this recycled view at height 0.
				tTit.SetText (info.titulo, TextView.BufferType.Normal);
				tTit.LayoutParameters.Height = Android.Views.ViewGroup.LayoutParams.WrapContent;
			}

			Typefaces.Set (tCat, TF.Segoe, TypefaceStyle.Bold);
			Typefaces.Set (tTit, TF.Segoe, TypefaceStyle.Normal);
			Typefaces.Set (infoEvento, TF.Segoe, TypefaceStyle.Bold);

			// Each known category sets its own icon and label; an idCat matching none of the cases
			// keeps the icon and label of the previous row in a recycled view.
			switch (info.idCat) 
			{
				case Constants._ID_CATEGORIA_AYUNTAMIENTO:
					{
						ivEvent.SetImageResource (Resource.Drawable.IcoEventAyuntamiento);
						tCat.SetText ("Ayuntamiento", TextView.BufferType.Normal);
						break;
					}
				case Constants._ID_CATEGORIA_RECAUDACION:
					{
						ivEvent.SetImageResource (Resource.Drawable.IcoEventRecaudacion);
						tCat.SetText ("Recaudación Municipal", TextView.BufferType.Normal);
						break;
					}
				case Constants._ID_CATEGORIA_ASOCIACIONES:
					{
						ivEvent.SetImageResource (Resource.Drawable.IcoEventAsociacion);
						string tituloAsoc = "Asociaciones";
						if (info.idSubCat > 0)
						{
							// For association events idSubCat is the ID of the owning
							// association's info, whose title replaces the generic label.
							var iAsoc = InfoManager.GetInfo (info.idSubCat);
							if (iAsoc != null)
							{
								tituloAsoc = iAsoc.Titulo;
								// Como con infoMini no cargamos la imagen, si no la tiene y deberia tenerla, la bajamos.
								if (string.IsNullOrEmpty (info.imagen) && iAsoc.NumImages > 0)
								{
									// This load and the one at the end of the method exclude each
									// other: this one needs info.imagen to be empty and the one
									// below needs it non-empty. id4=1 is sent only for the owning
									// info's image.
									string uri = Misarex.Core.Helpers.GetHost() + "/Images.ashx?id2=" + iAsoc.ID + "&id4=1&v=" + iAsoc.VGallery + "&mw=" + Helpers.dpToPx(100);
									Picasso.With(context).Load(uri).Resize(Helpers.dpToPx(100), Helpers.dpToPx(100)).CenterCrop().Into(ivEvent);
								}
							}
						}
						tCat.SetText (tituloAsoc, TextView.BufferType.Normal);
						break;
					}
				case Constants._ID_CATEGORIA_FIESTAS:
					{
						ivEvent.SetImageResource (Resource.Drawable.IcoEventFiestas);
						tCat.SetText ("Fiestas", TextView.BufferType.Normal);
						break;
					}
				case Constants._ID_CATEGORIA_CULTURA:
					{
						ivEvent.SetImageResource (Resource.Drawable.IcoEventCultura);
						tCat.SetText ("Cultura", TextView.BufferType.Normal);
						break;
					}
				case Constants._ID_CATEGORIA_COMERCIOS:
					{
						ivEvent.SetImageResource (Resource.Drawable.IcoEventAsociacion);
						string tituloCom = "Comercios";
						if (info.idSubCat > 0)
						{
							var iCom = InfoManager.GetInfo (info.idSubCat);
							if (iCom != null)
							{
								tituloCom = iCom.Titulo;
								// Como con infoMini no cargamos la imagen, si no la tiene y deberia tenerla, la bajamos.
								if (string.IsNullOrEmpty (info.imagen) && iCom.NumImages > 0)
								{
									string uri = Misarex.Core.Helpers.GetHost() + "/Images.ashx?id2=" + iCom.ID + "&id4=1&v=" + iCom.VGallery + "&mw=" + Helpers.dpToPx(100);
									Picasso.With(context).Load(uri).Resize(Helpers.dpToPx(100), Helpers.dpToPx(100)).CenterCrop().Into(ivEvent);
								}
							}
						}
						tCat.SetText (tituloCom, TextView.BufferType.Normal);
						break;
					}
				case Constants._ID_CATEGORIA_DEPORTES:
					{
						ivEvent.SetImageResource (Resource.Drawable.IcoEventDeportes);
						tCat.SetText ("Deportes", TextView.BufferType.Normal);
						break;
					}
			}

			// Loads the row's own image at the same 100 dp square used above. vGallery is part of
			// the URL, so a new value yields a new URL and a new Picasso cache key.
			if (string.IsNullOrEmpty (info.imagen) == false)
			{
				string uri = Misarex.Core.Helpers.GetHost() + "/Images.ashx?id2=" + info.id + "&v=" + info.vGallery + "&mw=" + Helpers.dpToPx(100);
				Picasso.With(context).Load(uri).Resize(Helpers.dpToPx(100), Helpers.dpToPx(100)).CenterCrop().Into(ivEvent);
			}
		}

		/// <summary>
		/// Binds an association row: title, default icon, optional 60 dp image and a star button
		/// that toggles the subscription for this association.
		/// </summary>
		private void BuildView_Asociaciones(InfoMini info, View view)
		{
			// Imagen 
			var ivImage = view.FindViewById (Resource.Id.contact_item_image) as ImageView;               
			// Titulo
			var tTit = view.FindViewById (Resource.Id.contact_item_nombre) as TextView;
			tTit.SetText (info.titulo, TextView.BufferType.Normal);
			Typefaces.Set (tTit, TF.Segoe, TypefaceStyle.Normal);
			// Imagen ico, after cancelling a load still pending for the row this view showed before
			Picasso.With(context).CancelRequest(ivImage);
			// The default icon is set first so that a row with no images never shows the image of
			// an earlier row.
			ivImage.SetImageDrawable(context.Resources.GetDrawable(Resource.Drawable.IcoAsociaciones, context.Theme));
			// Imagen
			if (info.numImages > 0)
			{
				// The same pixel size goes to the server as mw and mh and to Resize, and
				// CenterInside then fits the image inside that square.
				string uri = Misarex.Core.Helpers.GetHost() + "/Images.ashx?id2=" + info.id + "&id4=1&v=" + info.vGallery + "&mw=" + Helpers.dpToPx(60) + "&mh=" + Helpers.dpToPx(60);
				Picasso.With(context).Load(uri).Resize(Helpers.dpToPx(60), Helpers.dpToPx(60)).CenterInside().Into(ivImage);
			}

			// Boton de suscribirse
			var btnSuscribirse = view.FindViewById (Resource.Id.info_btn_suscribir) as ImageButton;
			// A focusable button inside a ListView row takes the focus, and with it the row's own
			// click.
			btnSuscribirse.Focusable = false;
			// Read at bind time only to pick the star drawable; the click handler reads the
			// preference again.
			string notif = "#" + Helpers.GetPrefNotif(context, info.idMuni) + "#";
			// Set both ways, since a recycled view still shows the star of an earlier row.
			if (notif.Contains ("#" + info.id + "#"))
				btnSuscribirse.SetImageDrawable (context.Resources.GetDrawable (Resource.Drawable.ic_star_on));
			else
				btnSuscribirse.SetImageDrawable (context.Resources.GetDrawable (Resource.Drawable.ic_star_off));

			// GetView reuses this view, so the handler of the row it showed before is taken off.
			EventHandler onStar = delegate {
				// Read again on click, since the preference may have changed since the row was
				// bound, for instance from another row of the same municipality.
				notif = "#" + Helpers.GetPrefNotif(context, info.idMuni) + "#";

				if (notif.Contains ("#" + info.id + "#"))
				{
					// Ya estaba suscrito, lo damos de baja si pulsan el boton
					string notifNueva = notif.Replace ("#" + info.id + "#", "#").Trim ('#');
					// For example, "#4#7#9#" with id 7 becomes "#4#9#" after Replace and "4#9"
					// after Trim, which is the form GetPrefNotif returns.
					Helpers.SavePrefNotif(info.idMuni, notifNueva);
					AppLogManager.AddLog ("Call RegisterCGM desde btnSuscribirse (baja) muni:" + info.idMuni + " oldNotif:" + notif + " newNotif:" + notifNueva);
					// RegisterCGM runs on a new thread so the click returns at once; nothing here
					// waits for it.
					new System.Threading.Thread(() => {
						Helpers.RegisterCGM(context);
					}).Start();

					btnSuscribirse.SetImageDrawable (context.Resources.GetDrawable (Resource.Drawable.ic_star_off));
					// Runs after the star is switched off, for this municipality and info ID.
					Helpers.ClearNoLeidosDeInfoMini_Async(info.idMuni, info.id);
				}
				else
				{
					// No estaba suscrito. Preguntamos si se desea en una alerta.
					Helpers.Alert(context, "Suscribirse a esta Asociación",
						"¿Desea suscribirse a las notificaciones de esta asociación?\n\nSi se subscribe será notificado cada vez que la asociación publique un bando o cree un nuevo evento.",
						true, res => {
							// Only an OK answer subscribes; any other result leaves the preference
							// and the star as they were.
							if (res == Result.Ok)
							{
								// Uses the notif read on click: "#4#9#" becomes "4#9" and then
								// "4#9#7" for id 7.
								string notifNueva =	notif.Trim ('#') + "#" + info.id;
								Helpers.SavePrefNotif(info.idMuni, notifNueva);
								AppLogManager.AddLog ("Call RegisterCGM desde btnSuscribirse (alta) muni:" + info.idMuni + " oldNotif:" + notif + " newNotif:" + notifNueva);
								new System.Threading.Thread(() => {
									Helpers.RegisterCGM(context);
								}).Start();

								btnSuscribirse.SetImageDrawable(context.Resources.GetDrawable(Resource.Drawable.ic_star_on));
							}
						});
				}
			};
			// Attached through SetStarClick rather than with += alone, since a recycled button
			// would otherwise run the handlers of every row it had shown.
			SetStarClick (btnSuscribirse, onStar);
		}

		/// <summary>
		/// Gives a star button this row's handler, taking off the one of the row it showed before.
		/// </summary>
		private void SetStarClick(View btnSuscribirse, EventHandler onStar)
		{
			// The map is keyed by the button view, so the lookup finds the handler of the row this
			// view showed last.
			if (starClicks.TryGetValue (btnSuscribirse, out EventHandler previous))
				btnSuscribirse.Click -= previous;
			// The map entry is replaced, never removed, so it always holds the handler that is
			// attached right now.
			starClicks[btnSuscribirse] = onStar;
			btnSuscribirse.Click += onStar;
		}

		/// <summary>
		/// Binds an association or shop bando or event row. The first switch writes the date text:
		/// the publication time for bandos, the event range for events. The second switch sets the
		/// icon and the label, taken from the owning info when idSubCat names one.
		/// </summary>
		private void BuildView_Asociaciones_Eventos(InfoMini info, View view)
		{
			// Info del evento: fecha y categoria
			var infoEvento = view.FindViewById (Resource.Id.events_texto_info_evento) as TextView;
			var tCat = view.FindViewById (Resource.Id.events_item_tipo) as TextView;
			var tTit = view.FindViewById (Resource.Id.events_item_titulo) as TextView;
			var ivEvent = view.FindViewById (Resource.Id.events_image_evento) as ImageView;
			Picasso.With(context).CancelRequest(ivEvent);

			ivEvent.SetScaleType(ImageView.ScaleType.CenterInside);

			// Info del evento
			switch (info.idCat)
			{
				// Bandos show their publication date and time; the \\h adds a literal "h" after
				// the time.
				case Constants._ID_TIPO_BANDO_ASOCIACION:
				case Constants._ID_TIPO_BANDO_OFERTA_COMERCIO:
					{
						infoEvento.SetText (info.fecha.ToString ("d MMM yyyy HH:mm \\h"), TextView.BufferType.Normal);				
						break;
					}
				case Constants._ID_CATEGORIA_ASOCIACIONES:
				case Constants._ID_CATEGORIA_COMERCIOS:
					{
						// Same rules as the agenda row: no end date shows only the start, a
						// same-day end shows both times, otherwise a "Del … al …" range.
						if (info.fechaEventoFin == DateTime.MinValue)
						{
							string fechaEvento = info.fechaEvento.ToString ("d MMM yyyy");
							string horaEvento = info.fechaEvento.ToString ("HH:mm");
							if (horaEvento != "00:00")
								fechaEvento += " " + horaEvento;

							infoEvento.SetText (fechaEvento, TextView.BufferType.Normal);
						}
						else
						{
							if (info.fechaEvento.ToString ("yyyyMMdd") == info.fechaEventoFin.ToString ("yyyyMMdd"))
								infoEvento.SetText (info.fechaEvento.ToString ("d MMM") + " de " + info.fechaEvento.ToString ("HH:mm") + " a " + info.fechaEventoFin.ToString ("HH:mm") + " horas", TextView.BufferType.Normal);
							else
							{
								string fechaEvento = info.fechaEvento.ToString ("d MMM yyyy");
								string horaEvento = info.fechaEvento.ToString ("HH:mm");
								if (horaEvento != "00:00")
									fechaEvento += " " + horaEvento;
								string fechaEventoFin = info.fechaEventoFin.ToString ("d MMM yyyy");
								string horaEventoFin = info.fechaEventoFin.ToString ("HH:mm");
								if (horaEventoFin != "00:00")
									fechaEventoFin += " " + horaEventoFin;

								infoEvento.SetText ("Del " + fechaEvento + " al " + fechaEventoFin, TextView.BufferType.Normal);
							}
						}
						break;
					}
			}

			var etTieneNuevo = view.FindViewById (Resource.Id.events_item_tiene_nuevo);
			etTieneNuevo.Visibility = info.Leido ? ViewStates.Gone : ViewStates.Visible;

			if (string.IsNullOrEmpty (info.titulo))
				tTit.LayoutParameters.Height = 0;
			else
			{
				tTit.SetText (info.titulo, TextView.BufferType.Normal);
				tTit.LayoutParameters.Height = Android.Views.ViewGroup.LayoutParams.WrapContent;
			}

			Typefaces.Set (tCat, TF.Segoe, TypefaceStyle.Bold);
			Typefaces.Set (tTit, TF.Segoe, TypefaceStyle.Normal);
			Typefaces.Set (infoEvento, TF.Segoe, TypefaceStyle.Bold);

			// Events and bandos of the same kind of owner get different icons: the event icons for
			// the two category cases, the association and shop icons for the two bando cases.
			switch (info.idCat) 
			{
				case Constants._ID_CATEGORIA_ASOCIACIONES:
					{
						ivEvent.SetImageResource (Resource.Drawable.IcoEventAsociacion);
						string tituloAsoc = "Asociaciones";
						if (info.idSubCat > 0)
						{
							var iAsoc = InfoManager.GetInfo (info.idSubCat);
							if (iAsoc != null)
							{
								tituloAsoc = iAsoc.Titulo;
								// Como con infoMini no cargamos la imagen, si no la tiene y deberia tenerla, la bajamos.
								if (string.IsNullOrEmpty (info.imagen) && iAsoc.NumImages > 0)
								{
									string uri = Misarex.Core.Helpers.GetHost() + "/Images.ashx?id2=" + iAsoc.ID + "&id4=1&v=" + iAsoc.VGallery + "&mw=" + Helpers.dpToPx(100);
									Picasso.With(context).Load(uri).Resize(Helpers.dpToPx(100), Helpers.dpToPx(100)).CenterCrop().Into(ivEvent);
								}
							}
						}
						tCat.SetText (tituloAsoc, TextView.BufferType.Normal);
						break;
					}
				case Constants._ID_CATEGORIA_COMERCIOS:
					{
						ivEvent.SetImageResource (Resource.Drawable.IcoEventAsociacion);
						string tituloCom = "Comercios";
						if (info.idSubCat > 0)
						{
							var iCom = InfoManager.GetInfo (info.idSubCat);
							if (iCom != null)
							{
								tituloCom = iCom.Titulo;
								// Como con infoMini no cargamos la imagen, si no la tiene y deberia tenerla, la bajamos.
								if (string.IsNullOrEmpty (info.imagen) && iCom.NumImages > 0)
								{
									string uri = Misarex.Core.Helpers.GetHost() + "/Images.ashx?id2=" + iCom.ID + "&id4=1&v=" + iCom.VGallery + "&mw=" + Helpers.dpToPx(100);
									Picasso.With(context).Load(uri).Resize(Helpers.dpToPx(100), Helpers.dpToPx(100)).CenterCrop().Into(ivEvent);
								}
							}
						}
						tCat.SetText (tituloCom, TextView.BufferType.Normal);
						break;
					}
				// The owner lookup and the fallback image load are the same as in the event cases;
				// only the icon differs.
				case Constants._ID_TIPO_BANDO_ASOCIACION:
					{
						ivEvent.SetImageResource (Resource.Drawable.IcoAsociaciones);
						string tituloAsoc = "Asociaciones";
						if (info.idSubCat > 0)
						{
							var iAsoc = InfoManager.GetInfo (info.idSubCat);
							if (iAsoc != null)
							{
								tituloAsoc = iAsoc.Titulo;
								// Como con infoMini no cargamos la imagen, si no la tiene y deberia tenerla, la bajamos.
								if (string.IsNullOrEmpty (info.imagen) && iAsoc.NumImages > 0)
								{
									string uri = Misarex.Core.Helpers.GetHost() + "/Images.ashx?id2=" + iAsoc.ID + "&id4=1&v=" + iAsoc.VGallery + "&mw=" + Helpers.dpToPx(100);
									Picasso.With(context).Load(uri).Resize(Helpers.dpToPx(100), Helpers.dpToPx(100)).CenterCrop().Into(ivEvent);
								}
							}
						}
						tCat.SetText (tituloAsoc, TextView.BufferType.Normal);
						break;
					}
				case Constants._ID_TIPO_BANDO_OFERTA_COMERCIO:
					{
						ivEvent.SetImageResource (Resource.Drawable.IcoComercios);
						string tituloCom = "Comercios";
						if (info.idSubCat > 0)
						{
							var iCom = InfoManager.GetInfo (info.idSubCat);
							if (iCom != null)
							{
								tituloCom = iCom.Titulo;
								// Como con infoMini no cargamos la imagen, si no la tiene y deberia tenerla, la bajamos.
								if (string.IsNullOrEmpty (info.imagen) && iCom.NumImages > 0)
								{
									string uri = Misarex.Core.Helpers.GetHost() + "/Images.ashx?id2=" + iCom.ID + "&id4=1&v=" + iCom.VGallery + "&mw=" + Helpers.dpToPx(100);
									Picasso.With(context).Load(uri).Resize(Helpers.dpToPx(100), Helpers.dpToPx(100)).CenterCrop().Into(ivEvent);
								}
							}
						}
						tCat.SetText (tituloCom, TextView.BufferType.Normal);
						break;
					}
			}

			// The row's own image, requested only when info.imagen is non-empty, so it never races
			// with the owner image above.
			if (string.IsNullOrEmpty (info.imagen) == false)
			{
				string uri = Misarex.Core.Helpers.GetHost() + "/Images.ashx?id2=" + info.id + "&v=" + info.vGallery + "&mw=" + Helpers.dpToPx(100);
				Picasso.With(context).Load(uri).Resize(Helpers.dpToPx(100), Helpers.dpToPx(100)).CenterCrop().Into(ivEvent);
			}
		}

		/// <summary>
		/// Binds a municipal bando row: publication time, unread marker, title, a per-type icon and
		/// label, and an image for every type except Farmacias de guardia.
		/// </summary>
		private void BuildView_Misarex(InfoMini info, View view)
		{
			// Info del evento: fecha y categoria
			var infoEvento = view.FindViewById (Resource.Id.events_texto_info_evento) as TextView;
			var tCat = view.FindViewById (Resource.Id.events_item_tipo) as TextView;
			var tTit = view.FindViewById (Resource.Id.events_item_titulo) as TextView;
			var ivEvent = view.FindViewById (Resource.Id.events_image_evento) as ImageView;
			Picasso.With(context).CancelRequest(ivEvent);

			// Always the publication time with a literal "h" suffix; these rows have no event
			// range.
			infoEvento.SetText (info.fecha.ToString ("d MMM yyyy HH:mm \\h"), TextView.BufferType.Normal);

			var etTieneNuevo = view.FindViewById (Resource.Id.events_item_tiene_nuevo);
			etTieneNuevo.Visibility = info.Leido ? ViewStates.Gone : ViewStates.Visible;

			// Algunos misarex (Farmacias de guardia por ejemplo) no tienen titulo, eso lo solucionamos en la vista quitando el texto de abajo.
			if (string.IsNullOrEmpty (info.titulo) || info.idCat == Constants._ID_TIPO_BANDO_FARMACIAS_GUARDIA)
				tTit.LayoutParameters.Height = 0;
			else
			{
				// WrapContent is set back here because an earlier empty-title or pharmacy row may
				// have collapsed this recycled view to height 0.
				tTit.SetText (info.titulo, TextView.BufferType.Normal);
				tTit.LayoutParameters.Height = Android.Views.ViewGroup.LayoutParams.WrapContent;
			}

			// Fuente
			Typefaces.Set (infoEvento, TF.Segoe, TypefaceStyle.Bold);
			Typefaces.Set (tCat, TF.Segoe, TypefaceStyle.Bold);
			Typefaces.Set (tTit, TF.Segoe, TypefaceStyle.Normal);

			ivEvent.SetScaleType(ImageView.ScaleType.CenterInside);

			// Association and shop bandos take their label, and when needed an image, from the
			// owning info named by idSubCat; the other types use a fixed icon and label.
			switch (info.idCat) 
			{
				case Constants._ID_TIPO_BANDO_AYUNTAIMIENTO:
					{
						ivEvent.SetImageResource (Resource.Drawable.IcoBandoAyuntamiento);
						tCat.SetText ("El Ayuntamiento informa...", TextView.BufferType.Normal);
						break;
					}
				case Constants._ID_TIPO_BANDO_POLICIA_LOCAL:
					{
						ivEvent.SetImageResource (Resource.Drawable.IcoBandoPoliciaLocal);
						tCat.SetText ("La Policía Local informa..", TextView.BufferType.Normal);
						break;
					}
				case Constants._ID_TIPO_BANDO_DEFUNCION:
					{
						ivEvent.SetImageResource (Resource.Drawable.IcoBandoDefuncion);
						tCat.SetText ("Defunción", TextView.BufferType.Normal);
						break;
					}
				case Constants._ID_TIPO_BANDO_ASOCIACION:
					{
						ivEvent.SetImageResource (Resource.Drawable.IcoEventAsociacion);
						string tituloAsoc = "Bando de Asociación";
						if (info.idSubCat > 0)
						{
							var iAsoc = InfoManager.GetInfo (info.idSubCat);
							if (iAsoc != null)
							{
								tituloAsoc = iAsoc.Titulo;
								// Como con infoMini no cargamos la imagen, si no la tiene y deberia tenerla, la bajamos.
								if (string.IsNullOrEmpty (info.imagen) && iAsoc.NumImages > 0)
								{
									string uri = Misarex.Core.Helpers.GetHost() + "/Images.ashx?id2=" + iAsoc.ID + "&id4=1&v=" + iAsoc.VGallery + "&mw=" + Helpers.dpToPx(100);
									Picasso.With(context).Load(uri).Resize(Helpers.dpToPx(100), Helpers.dpToPx(100)).CenterCrop().Into(ivEvent);
								}
							}
						}
						tCat.SetText (tituloAsoc, TextView.BufferType.Normal);
						break;
					}
				case Constants._ID_TIPO_BANDO_OFERTA_COMERCIO:
					{
						ivEvent.SetImageResource (Resource.Drawable.IcoBandoOferta);
						string tituloOferta = "Oferta Comercio";
						if (info.idSubCat > 0)
						{
							var iCom = InfoManager.GetInfo (info.idSubCat);
							if (iCom != null)
							{
								tituloOferta = iCom.Titulo;
								// Como con infoMini no cargamos la imagen, si no la tiene y deberia tenerla, la bajamos.
								if (string.IsNullOrEmpty (info.imagen) && iCom.NumImages > 0)
								{
									string uri = Misarex.Core.Helpers.GetHost() + "/Images.ashx?id2=" + iCom.ID + "&id4=1&v=" + iCom.VGallery + "&mw=" + Helpers.dpToPx(100);
									Picasso.With(context).Load(uri).Resize(Helpers.dpToPx(100), Helpers.dpToPx(100)).CenterCrop().Into(ivEvent);
								}
							}
						}
						tCat.SetText (tituloOferta, TextView.BufferType.Normal);
						break;
					}
				case Constants._ID_TIPO_BANDO_FARMACIAS_GUARDIA:
					{
						ivEvent.SetImageResource (Resource.Drawable.IcoBandoFarmacias);
						tCat.SetText ("Farmacias de guardia", TextView.BufferType.Normal);
						break;
					}
			}

			// En Farmacias de guardia no ponemos imagen
			if (info.idCat != Constants._ID_TIPO_BANDO_FARMACIAS_GUARDIA)
			{
				// Imagen
				if (string.IsNullOrEmpty (info.imagen) == false)
				{
					// Skipped for pharmacy rows, which keep only the fixed icon set in the switch.
					string uri = Misarex.Core.Helpers.GetHost() + "/Images.ashx?id2=" + info.id + "&v=" + info.vGallery + "&mw=" + Helpers.dpToPx(100);
					Picasso.With(context).Load(uri).Resize(Helpers.dpToPx(100), Helpers.dpToPx(100)).CenterCrop().Into(ivEvent);
				}
			}
		}

		/// <summary>
		/// Same as BuildView_Asociaciones but with the shop icon, the shop star drawables, shop
		/// wording in the alert and a 60 dp request that sends mw only.
		/// </summary>
		private void BuildView_Comercios(InfoMini info, View view)
		{
			// Imagen 
			var ivImage = view.FindViewById (Resource.Id.contact_item_image) as ImageView;               
			// Titulo
			var tTit = view.FindViewById (Resource.Id.contact_item_nombre) as TextView;
			tTit.SetText (info.titulo, TextView.BufferType.Normal);
			Typefaces.Set (tTit, TF.Segoe, TypefaceStyle.Normal);
			// Imagen ico, after cancelling a load still pending for the row this view showed before
			Picasso.With(context).CancelRequest(ivImage);
			// The scale type is set every time, since Picasso's CenterInside below only shapes the
			// bitmap and a recycled view keeps whatever scale type it had.
			ivImage.SetImageDrawable(context.Resources.GetDrawable(Resource.Drawable.IcoComercios));
			ivImage.SetScaleType (ImageView.ScaleType.CenterCrop);
			// Imagen
			if (info.numImages > 0)
			{
				string uri = Misarex.Core.Helpers.GetHost() + "/Images.ashx?id2=" + info.id + "&id4=1&v=" + info.vGallery + "&mw=" + Helpers.dpToPx(60);
				Picasso.With (context).Load (uri).Resize (Helpers.dpToPx (60), Helpers.dpToPx (60)).CenterInside ().Into (ivImage);
			}

			// Boton de suscribirse
			var btnSuscribirse = view.FindViewById (Resource.Id.info_btn_suscribir) as ImageButton;
			btnSuscribirse.Focusable = false;
			// Star state uses the same '#'-wrapped preference test as the association rows.
			string notif = "#" + Helpers.GetPrefNotif(context, info.idMuni) + "#";
			if (notif.Contains ("#" + info.id + "#"))
				btnSuscribirse.SetImageDrawable (context.Resources.GetDrawable (Resource.Drawable.ic_star_on_comercio));
			else
				btnSuscribirse.SetImageDrawable (context.Resources.GetDrawable (Resource.Drawable.ic_star_off_comercio));

			// Same subscribe and unsubscribe steps as in BuildView_Asociaciones, switching between
			// the shop star drawables.
			EventHandler onStar = delegate {
				notif = "#" + Helpers.GetPrefNotif(context, info.idMuni) + "#";

				if (notif.Contains ("#" + info.id + "#"))
				{
					// Ya estaba suscrito, lo damos de baja si pulsan el boton
					string notifNueva = notif.Replace ("#" + info.id + "#", "#").Trim ('#');
					Helpers.SavePrefNotif(info.idMuni, notifNueva);
					AppLogManager.AddLog ("Call RegisterCGM desde btnSuscribirse (baja) muni:" + info.idMuni + " oldNotif:" + notif + " newNotif:" + notifNueva);
					new System.Threading.Thread(() => {
						Helpers.RegisterCGM(context);
					}).Start();

					btnSuscribirse.SetImageDrawable (context.Resources.GetDrawable (Resource.Drawable.ic_star_off_comercio));
					Helpers.ClearNoLeidosDeInfoMini_Async(info.idMuni, info.id);
				}
				else
				{
					// No estaba suscrito. Preguntamos si se desea en una alerta.
					Helpers.Alert(context, "Suscribirse a este comercio",
						"¿Desea suscribirse a las ofertas de este comercio?\n\nSi se subscribe será notificado cada vez que el comercio publique una oferta o cree un nuevo evento.",
						true, res => {
							if (res == Result.Ok)
							{
								string notifNueva =	notif.Trim ('#') + "#" + info.id;
								Helpers.SavePrefNotif(info.idMuni, notifNueva);
								AppLogManager.AddLog ("Call RegisterCGM desde btnSuscribirse (alta) muni:" + info.idMuni + " oldNotif:" + notif + " newNotif:" + notifNueva);
								new System.Threading.Thread(() => {
									Helpers.RegisterCGM(context);
								}).Start();

								btnSuscribirse.SetImageDrawable (context.Resources.GetDrawable (Resource.Drawable.ic_star_on_comercio));
							}
						});
				}
			};
			SetStarClick (btnSuscribirse, onStar);
		}

		/// <summary>
		/// Binds a colored category tile: icon resource, name in BebasNeue, phone text hidden and a
		/// background color picked from the category's offset to idCatFirst.
		/// </summary>
		private void BuildView_Contactos(InfoMini info, View view)
		{
			var ivImage = view.FindViewById (Resource.Id.contact_item_image) as ImageView;                      

			// Texto
			var etNombre = view.FindViewById (Resource.Id.contact_item_nombre) as TextView;
			var etTelefono = view.FindViewById (Resource.Id.contact_item_telefono) as TextView;
			// Invisible, not Gone, so the row keeps its height.
			etTelefono.Visibility = ViewStates.Invisible;

			// Imagen
			ivImage.SetImageResource(info.icoCatId);

			// Texto
			etNombre.SetText (info.titulo, TextView.BufferType.Normal);
			Typefaces.Set (etNombre, TF.BebasNeue, TypefaceStyle.Normal);

			// Color
			string colorHex = Constants.sColoresContactos [((info.idCat - idCatFirst) % Constants.sColoresContactos.Length + Constants.sColoresContactos.Length) % Constants.sColoresContactos.Length];
			// The index above stays in range even when the offset is negative: with 5 colors,
			// idCat 10 and idCatFirst 13 the offset is -3, -3 % 5 is -3, +5 gives 2, and 2 % 5 is
			// 2.
			view.SetBackgroundColor(Android.Graphics.Color.ParseColor(colorHex));
		}

		/// <summary>
		/// Binds a contact row that is either a category or a single info: the category icon first,
		/// then a 100 dp center-cropped image when the info has images.
		/// </summary>
		private void BuildView_Contactos2(InfoMini info, View view)
		{
			// Imagen 
			var ivImage = view.FindViewById (Resource.Id.contact_item_image) as ImageView;               
			Picasso.With(context).CancelRequest(ivImage);
			// Titulo
			var tTit = view.FindViewById (Resource.Id.contact_item_nombre) as TextView;

			// Imagen ico
			ivImage.SetImageResource(info.icoCatId);
			// CenterInside suits the icon; the Picasso load below crops its own bitmap to the 100
			// dp square.
			ivImage.SetScaleType(ImageView.ScaleType.CenterInside);

			// Imagen
			if (info.numImages > 0)
			{
				string uri = Misarex.Core.Helpers.GetHost() + "/Images.ashx?id2=" + info.id + "&id4=1&v=" + info.vGallery + "&mw=" + Helpers.dpToPx(100);
				Picasso.With (context).Load (uri).Resize (Helpers.dpToPx (100), Helpers.dpToPx (100)).CenterCrop ().Into (ivImage);
			}

			// Texto
			tTit.SetText (info.titulo, TextView.BufferType.Normal);
			Typefaces.Set (tTit, TF.Segoe, TypefaceStyle.Normal);
		}

		/// <summary>
		/// Binds an employment row: title, unread marker, "Tipo:" with the category name, and the
		/// employment icon or the row's own image.
		/// </summary>
		private void BuildView_Empleo(InfoMini info, View view)
		{
			// Titulo
			var tTit = view.FindViewById (Resource.Id.info_empllanc_titulo) as TextView;
			var tTipo = view.FindViewById (Resource.Id.info_empllanc_tipo) as TextView;
			var ivImage = view.FindViewById (Resource.Id.events_image_evento) as ImageView;

			tTit.SetText (info.titulo, TextView.BufferType.Normal);

			// Icono este leido o no
			var etTieneNuevo = view.FindViewById (Resource.Id.events_item_tiene_nuevo);
			etTieneNuevo.Visibility = info.Leido ? ViewStates.Gone : ViewStates.Visible;

			// Info del empleo o ofera
			var cat = CategoriasManager.GetCategoria (lng, info.idCat);
			// A missing category clears the text so a recycled view does not show the previous
			// row's type.
			if (cat != null)
				tTipo.SetText ("Tipo: " + cat.Nombre, TextView.BufferType.Normal);
			else
				tTipo.SetText ("", TextView.BufferType.Normal);

			Picasso.With(context).CancelRequest(ivImage);
			// The icon is set after the pending load is cancelled, so an earlier row's image
			// cannot land on this row.
			ivImage.SetImageDrawable(context.Resources.GetDrawable (Resource.Drawable.IcoEmpleo));
			ivImage.SetScaleType(ImageView.ScaleType.CenterInside);
			if (string.IsNullOrEmpty (info.imagen) == false)
			{
				string uri = Misarex.Core.Helpers.GetHost() + "/Images.ashx?id2=" + info.id + "&v=" + info.vGallery + "&mw=" + Helpers.dpToPx(100);
				Picasso.With(context).Load(uri).Resize(Helpers.dpToPx(100), Helpers.dpToPx(100)).CenterCrop().Into(ivImage);
			}

			Typefaces.Set (tTit, TF.Segoe, TypefaceStyle.Bold);
			Typefaces.Set (tTipo, TF.SegoeLight, TypefaceStyle.Bold);                
		}

		/// <summary>
		/// Binds a news row: long-form date, title, unread marker and a 60 dp image when one
		/// exists, otherwise the employment icon.
		/// </summary>
		private void BuildView_Noticias(InfoMini info, View view)
		{
			// Titulo
			var tFecha = view.FindViewById (Resource.Id.events_texto_info_evento) as TextView;
			var tTit = view.FindViewById (Resource.Id.info_empllanc_titulo) as TextView;
			var ivImage = view.FindViewById (Resource.Id.events_image_evento) as ImageView;

			// Escaped d and e give the literal "de", so the result has the form "d de MMMM de
			// yyyy" in the current culture.
			tFecha.SetText (info.fecha.ToString("d \\d\\e MMMM \\d\\e yyyy"), TextView.BufferType.Normal);
			tTit.SetText (info.titulo, TextView.BufferType.Normal);

			// Icono esta leido o no
			var etTieneNuevo = view.FindViewById (Resource.Id.events_item_tiene_nuevo);
			etTieneNuevo.Visibility = info.Leido ? ViewStates.Gone : ViewStates.Visible;

			Picasso.With(context).CancelRequest(ivImage);
			ivImage.SetImageDrawable(context.Resources.GetDrawable (Resource.Drawable.IcoEmpleo));
			ivImage.SetScaleType(ImageView.ScaleType.CenterInside);
			if (string.IsNullOrEmpty (info.imagen) == false)
			{
				string uri = Misarex.Core.Helpers.GetHost() + "/Images.ashx?id2=" + info.id + "&v=" + info.vGallery + "&mw=" + Helpers.dpToPx(100) + "&mh=" + Helpers.dpToPx(100);
				// The server is asked for a 100 dp box, and Picasso then resizes the result to fit
				// a 60 dp square.
				Picasso.With(context).Load(uri).Resize(Helpers.dpToPx(60), Helpers.dpToPx(60)).CenterInside().Into(ivImage);
			}

			Typefaces.Set (tTit, TF.Segoe, TypefaceStyle.Normal);
			Typefaces.Set (tFecha, TF.Segoe, TypefaceStyle.Bold);                
		}

		/// <summary>
		/// Binds a route row: title, unread marker, type from idCat, difficulty from idSubCat and
		/// the tracks icon or a circular image.
		/// </summary>
		private void BuildView_Rutas(InfoMini info, View view)
		{
			// Titulo
			var tTit = view.FindViewById (Resource.Id.info_empllanc_titulo) as TextView;
			var tTipo = view.FindViewById (Resource.Id.info_empllanc_tipo) as TextView;
			var tDificultad = view.FindViewById (Resource.Id.info_ruta_dificultad) as TextView;

			var ivImage = view.FindViewById (Resource.Id.events_image_evento) as ImageView;

			// Titulo
			tTit.SetText (info.titulo, TextView.BufferType.Normal);

			// Icono esta leido o no
			var etTieneNuevo = view.FindViewById (Resource.Id.events_item_tiene_nuevo);
			etTieneNuevo.Visibility = info.Leido ? ViewStates.Gone : ViewStates.Visible;

			// Tipo y dificultad
			var catTipo = CategoriasManager.GetCategoria (lng, info.idCat);
			if (catTipo != null)
				tTipo.SetText ("Tipo: " + catTipo.Nombre, TextView.BufferType.Normal);
			else
				tTipo.SetText ("", TextView.BufferType.Normal);
			// Difficulty comes from a second category lookup, this time on idSubCat, and is
			// cleared when none is found.
			var catDificultad = CategoriasManager.GetCategoria (lng, info.idSubCat);
			if (catDificultad != null)
				tDificultad.SetText ("Dificultad: " + catDificultad.Nombre, TextView.BufferType.Normal);
			else
				tDificultad.SetText ("", TextView.BufferType.Normal);

			// Imagen del track Ruta, Rutas BTT, etc
			Picasso.With(context).CancelRequest(ivImage);
			ivImage.SetImageDrawable(context.Resources.GetDrawable (Resource.Drawable.IcoTracks));

			// Imagen
			if (info.numImages > 0)
			{
				string uri = Misarex.Core.Helpers.GetHost() + "/Images.ashx?id2=" + info.id + "&id4=1&v=" + info.vGallery + "&mw=" + Helpers.dpToPx(60) + "&mh=" + Helpers.dpToPx(60);
				// No Resize here; CircleTransform with 60 shapes the bitmap returned for the 60 dp
				// request.
				Picasso.With(context).Load(uri).Transform(new CircleTransform(60)).Into(ivImage);
			}

			Typefaces.Set (tTit, TF.Segoe, TypefaceStyle.Bold);
			Typefaces.Set (tTipo, TF.SegoeLight, TypefaceStyle.Normal);
			Typefaces.Set (tDificultad, TF.SegoeLight, TypefaceStyle.Normal);                
		}

		/// <summary>
		/// Binds a housing row: size, bathrooms and bedrooms (hidden when negative), price in
		/// currency format, title with runs of spaces collapsed to one, address and the housing
		/// icon or an image.
		/// </summary>
		private void BuildView_Vivienda(InfoMini info, View view)
		{
			// Titulo
			var tM2 = view.FindViewById (Resource.Id.info_vivienda_m2) as TextView;
			var tAseos = view.FindViewById (Resource.Id.info_vivienda_baños) as TextView;
			var tHabitacioens = view.FindViewById (Resource.Id.info_vivienda_habitaciones) as TextView;
			var tPrecio = view.FindViewById (Resource.Id.info_vivienda_precio) as TextView;

			var tTit = view.FindViewById (Resource.Id.info_empllanc_titulo) as TextView;
			var tDireccion = view.FindViewById (Resource.Id.vivienda_direccion) as TextView;

			var ivImage = view.FindViewById (Resource.Id.events_image_evento) as ImageView;

			// Icono esta leido o no
			var etTieneNuevo = view.FindViewById (Resource.Id.events_item_tiene_nuevo);
			etTieneNuevo.Visibility = info.Leido ? ViewStates.Gone : ViewStates.Visible;

			// Datos envivienda
			tM2.SetText (info.superficie + "\nmetros", TextView.BufferType.Normal);
			// A negative value means the data is unknown, and the field is hidden; a recycled view
			// hidden for an earlier row is shown again first.
			tAseos.Visibility = ViewStates.Visible;
			tHabitacioens.Visibility = ViewStates.Visible;
			// For example aseos 1 shows "1\nbaño", 3 shows "3\nbaños", and -1 hides the field.
			if (info.aseos < 0)
				tAseos.Visibility = ViewStates.Gone;
			else if (info.aseos == 1)
				tAseos.SetText (info.aseos + "\nbaño", TextView.BufferType.Normal);
			else
				tAseos.SetText (info.aseos + "\nbaños", TextView.BufferType.Normal);

			// Bedrooms use the same negative-means-hidden rule; both counts get the same
			// "habitac." label.
			if (info.habitaciones < 0)
				tHabitacioens.Visibility = ViewStates.Gone;
			else if (info.habitaciones == 1)
				tHabitacioens.SetText (info.habitaciones + "\nhabitac.", TextView.BufferType.Normal);
			else
				tHabitacioens.SetText (info.habitaciones + "\nhabitac.", TextView.BufferType.Normal);

			// "C0" is the current culture's currency format with no decimals.
			tPrecio.SetText (info.precio.ToString("C0") + "\nprecio", TextView.BufferType.Normal);

			// Titulo
			tTit.SetText (Regex.Replace(info.titulo," +", " "), TextView.BufferType.Normal);
			tDireccion.SetText (info.direccion, TextView.BufferType.Normal);

			// The pending load is cancelled before the default icon goes in, so a late image from
			// an earlier row cannot replace it.
			Picasso.With(context).CancelRequest(ivImage);
			ivImage.SetImageDrawable(context.Resources.GetDrawable (Resource.Drawable.IcoVivienda));
			if (info.numImages > 0)
			{
				string uri = Misarex.Core.Helpers.GetHost() + "/Images.ashx?id2=" + info.id + "&id4=1&v=" + info.vGallery + "&mw=" + Helpers.dpToPx(60) + "&mh=" + Helpers.dpToPx(60);
				Picasso.With(context).Load(uri).Resize(Helpers.dpToPx(60), Helpers.dpToPx(60)).Into(ivImage);
				// FitStart is set only when an image is requested, aligning the 60 dp bitmap to
				// the start of the view.
				ivImage.SetScaleType(ImageView.ScaleType.FitStart);
			}

			Typefaces.Set (tTit, TF.Segoe, TypefaceStyle.Bold);
			Typefaces.Set (tDireccion, TF.Segoe, TypefaceStyle.Normal);
			Typefaces.Set (tM2, TF.SegoeLight, TypefaceStyle.Normal);                
			Typefaces.Set (tAseos, TF.SegoeLight, TypefaceStyle.Normal);                
			Typefaces.Set (tHabitacioens, TF.SegoeLight, TypefaceStyle.Normal);                
			Typefaces.Set (tPrecio, TF.SegoeLight, TypefaceStyle.Normal);                
		}

		#endregion

	}

}
