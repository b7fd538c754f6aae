/*
 * Sends reads, writes and deletes of municipalities, postal codes, infos, parameters, categories,
 * municipality-category rows and favorites on to MisarexDatabase, so callers go through one static
 * entry point. Most members pass their arguments through unchanged, and several add a fixed true
 * argument that callers cannot choose. Favorites work differently: lookups by info ID load the
 * whole favorites table and filter it in memory, and deletion first turns the info ID into the
 * favorite's own ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Misarex.BL;
using Misarex.DL;

namespace Misarex.DAL
{
	/// <summary>
	/// Facade para situarse por delante del acceso a la BD y otros, que permite realizar incluso previo y posterior
	/// al acceso, así como pasar dichos acceso por una cola o similar si se quiere gestionar el número máximo de
	/// conexiones a la vez.
	/// </summary>
	public static	class DataManager
	{
		#region Sobre Municipios
		/// <summary>
		/// Thin pass-through to MisarexDatabase; keeping all access here lets pre/post work or
		/// connection throttling be added in one place.
		/// </summary>
		public static IEnumerable<Municipio> GetMunicipios()
		{
			return MisarexDatabase.GetItems<Municipio>();
		}
		public static Municipio GetMunicipio(int id)
		{
			return MisarexDatabase.GetItem<Municipio>(id);
		}
		public static Municipio GetMunicipioPorCodigoPostal(int cp)
		{
			return MisarexDatabase.GetMunicipioPorCodigoPostal(cp);
		}
		/// <summary>
		/// The second argument to MisarexDatabase is always true; only saveCps comes from the
		/// caller, and the returned int is passed back untouched.
		/// </summary>
		public static int SaveMunicipio(Municipio item, bool saveCps)
		{
			return MisarexDatabase.SaveMunicipio (item, true, saveCps);
		}
		public static void SaveMunicipios(IEnumerable<Municipio> items, bool saveCps)
		{
			MisarexDatabase.SaveMunicipios(items, true, saveCps);
		}
		/// <summary>
		/// Deletes by municipality ID, again with a fixed true flag; DeleteMunicipios below passes
		/// the same flag for the bulk delete.
		/// </summary>
		public static int DeleteMunicipio(int id)
		{
			return MisarexDatabase.DeleteMunicipio(id, true);
		}
		public static void DeleteMunicipios()
		{
			MisarexDatabase.DeleteMunicipios(true);
		}
		#endregion
		#region Sobre CodigosPostales
		public static IEnumerable<CodigoPostal> GetCodigosPostalesDeMunicipio(int aytoID)
		{
			return MisarexDatabase.GetCodigosPostalesDeMunicipio(aytoID);
		}
		public static CodigoPostal GetCodigoPostal(int id)
		{
			return MisarexDatabase.GetItem<CodigoPostal> (id);
		}
		public static CodigoPostal GetCodigoPostalPorCPostal(int cpostal)
		{
			return MisarexDatabase.GetCodigoPostalPorCPostal(cpostal);
		}
		/// <summary>
		/// A single postal code goes through the generic SaveItem with no extra flag, while the
		/// batch version below passes true.
		/// </summary>
		public static int SaveCodigoPostal(CodigoPostal item)
		{
			return MisarexDatabase.SaveItem (item);
		}
		public static void SaveCodigosPostales(IEnumerable<CodigoPostal> items)
		{
			MisarexDatabase.SaveItems(items, true);
		}
		public static int DeleteCodigoPostal(int id)
		{
			return MisarexDatabase.DeleteItem<CodigoPostal>(id);
		}
		/// <summary>
		/// Empties the whole postal code table, whatever municipality each row belongs to.
		/// </summary>
		public static void DeleteCodigosPostales()
		{
			MisarexDatabase.ClearTable<CodigoPostal>();
		}
		#endregion
		#region Sobre Info
		/// <summary>
		/// respetarLeido is forwarded as given; the third argument is fixed to true, as in
		/// SaveInfos.
		/// </summary>
		public static int SaveInfo(Info item, bool respetarLeido)
		{
			return MisarexDatabase.SaveInfo(item, respetarLeido, true);
		}
		public static void SaveInfos(IEnumerable<Info> items, bool respetarLeido)
		{
			MisarexDatabase.SaveInfos(items, respetarLeido, true);
		}
		public static Info GetInfo (int id)
		{
			return MisarexDatabase.GetInfo (id);
		}
		public static IEnumerable<Info> GetInfosPorMuniTipoInfo (int muniId, SByte tipoInfo)
		{
			return MisarexDatabase.GetInfosPorMuniTipoInfo (muniId, tipoInfo);
		}
		public static IEnumerable<Info> GetInfosFavoritasPorMuni (int muniId)
		{
			return MisarexDatabase.GetInfosFavoritasPorMuni(muniId);
		}
		public static IEnumerable<Info> GetInfosPorMuniCat (int muniId, int catId)
		{
			return MisarexDatabase.GetInfosPorMuniCat (muniId, catId);
		}
		public static IEnumerable<Info> GetInfoNoticiasPorMuni (int muniId)
		{
			return MisarexDatabase.GetInfoNoticiasPorMuni (muniId);
		}
		public static IEnumerable<Info> GetInfosPorMunicipio (int muniId)
		{
			return MisarexDatabase.GetInfosPorMunicipio (muniId);
		}
		public static int GetCountInfosPorMunicipio(int muniId)
		{
			return MisarexDatabase.GetCountInfosPorMunicipio(muniId);
		}
		public static void DeleteAllInfos()
		{
			MisarexDatabase.DeleteAllInfos(true);
		}
		public static void UpdateIcoCatIDPorCategoriaID(int icoCatID, int categoriaID)
		{
			MisarexDatabase.UpdateIcoCatIDPorCategoriaID(icoCatID, categoriaID);
		}
		#endregion
		#region Sobre parámetros
		/// <summary>
		/// The batch save passes true, but the single SaveParametro below calls MisarexDatabase
		/// without that flag.
		/// </summary>
		public static void SaveParametros(IEnumerable<Parametro> items)
		{
			MisarexDatabase.SaveParametros(items, true);
		}
		public static int SaveParametro(Parametro item)
		{
			return MisarexDatabase.SaveParametro(item);
		}
		/// <summary>
		/// The two GetParametro overloads are told apart by argument type: an int looks the row up
		/// by ID, a string by its clave.
		/// </summary>
		public static Parametro GetParametro(int id)
		{
			return MisarexDatabase.GetParametro(id);
		}
		public static Parametro GetParametro(string clave)
		{
			return MisarexDatabase.GetParametro(clave);
		}
		public static void DeleteParametros()
		{
			MisarexDatabase.ClearTable<Parametro>();
		}
		public static void DeleteParametro(string clave)
		{
			MisarexDatabase.DeleteParametro(clave);
		}
		#endregion
		#region Sobre Categorías
		public static Categoria GetCategoria(string lng, int id2)
		{
			return MisarexDatabase.GetCategoria(lng, id2);
		}
		public static CategoriaInfo GetCategoriaInfo(string lng, int idCat, int muniID)
		{
			return MisarexDatabase.GetCategoriaInfo(lng, idCat, muniID);
		}
		public static IEnumerable<Categoria> GetListaCategoriasPorCategoriaPadre(string lng, int catPadreID2)
		{
			return MisarexDatabase.GetListaCategoriasPorCategoriaPadre(lng, catPadreID2);
		}
		public static IEnumerable<CategoriaInfo> GetListaCategoriasInfoPorCategoriaPadre(string lng, int catPadreID, int muniID)
		{
			return MisarexDatabase.GetListaCategoriasInfoPorCategoriaPadre(lng, catPadreID, muniID);
		}
		/// <summary>
		/// Clears the whole category table directly, while the two DeleteCategoria overloads below
		/// go through MisarexDatabase.DeleteCategoria with a fixed true flag.
		/// </summary>
		public static void DeleteCategorias()
		{
			MisarexDatabase.ClearTable<Categoria>();
		}
		public static int DeleteCategoria(int id)
		{
			return MisarexDatabase.DeleteCategoria(id, true);
		}
		public static int DeleteCategoria(Categoria cat)
		{
			return MisarexDatabase.DeleteCategoria(cat, true);
		}
		public static void InsertCategorias(IEnumerable<Categoria> items)
		{
			MisarexDatabase.InsertCategorias(items, true);
		}
		public static int InsertCategoria(Categoria cat)
		{
			return MisarexDatabase.InsertCategoria(cat, true);
		}
		public static void UpdateCategorias(IEnumerable<Categoria> items)
		{
			MisarexDatabase.UpdateCategorias(items, true);
		}
		public static int UpdateCategoria(Categoria cat)
		{
			return MisarexDatabase.UpdateCategoria(cat, true);
		}
		#endregion
		#region Sobre MuniCats
		/// <summary>
		/// Removes every municipality-category row in one call, with no filter by municipality.
		/// </summary>
		public static void DeleteMuniCats()
		{
			MisarexDatabase.ClearTable<MuniCat>();
		}
		public static int SaveMuniCat(MuniCat municat)
		{
			return MisarexDatabase.SaveItem<MuniCat>(municat);
		}
		#endregion
		#region Sobre favoritos
		public static int SaveFavorite(Favorite favorite)
		{
			return MisarexDatabase.SaveItem<Favorite>(favorite);
		}
		public static IEnumerable<Favorite> GetFavorites()
		{
			return MisarexDatabase.GetItems<Favorite>();
		}
		/// <summary>
		/// Reads every favorite on each call and returns true if any has this InfoID. For example,
		/// with favorites for infos 4 and 9, infoID 9 gives true and infoID 5 gives false.
		/// </summary>
		public static bool GetIsFavorite(int infoID)
		{
			Favorite i = (from f in DataManager.GetFavorites()
			              where f.InfoID == infoID
			              select f).FirstOrDefault();
			return (i != null);
		}
		/// <summary>
		/// Has no access modifier, so it is private. It returns the ID of the first favorite whose
		/// InfoID matches, or -1 when none does.
		/// </summary>
		static int GetFavoriteID(int infoID)
		{
			Favorite i = (from f in DataManager.GetFavorites()
			              where f.InfoID == infoID
			              select f).FirstOrDefault();
			return (i == null ? -1 : i.ID);
		}
		/// <summary>
		/// Takes an info ID, not a favorite ID, and turns it into the favorite's ID through
		/// GetFavoriteID before deleting.
		/// </summary>
		public static int DeleteFavorite(int infoID)
		{
			int id = DataManager.GetFavoriteID(infoID);
			// A result of -1 means no favorite matched, so nothing is deleted and -1 goes back to
			// the caller. If several favorites share the InfoID, one call removes only the first
			// one found.
			if (id >= 0)
				return MisarexDatabase.DeleteFavorite(id);
			else
				return -1;
		}
		#endregion
	}
}
