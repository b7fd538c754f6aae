/*
 * Static facade over DataManager for Info rows. Each list query copies the returned sequence into
 * a new List, so callers get their own modifiable list. Saves and icon-category updates are
 * forwarded unchanged. IsUpdating is a process-wide flag in a static field with no locking, and
 * nothing in this class reads it.
 */
using System.Collections.Generic;
using Misarex.DL;
using Misarex.DAL;

namespace Misarex.BL.Managers;
public static class InfoManager
{
    private static bool _isUpdating = false;
    public static bool IsUpdating
    {
        set {
            _isUpdating = value;
        }
        get
        {
            return _isUpdating;
        }
    }

    static InfoManager()
    {}

    public static Info GetInfo(int id)
    {
        return DataManager.GetInfo(id);
    }

    public static IList<Info> GetInfosPorMuniTipoInfo(int municipioID, sbyte tipoInfo)
    {
        // Constructing the List enumerates the underlying sequence once, here, rather than when
        // the caller iterates.
        return new List<Info>(DataManager.GetInfosPorMuniTipoInfo(municipioID, tipoInfo));
    }

    public static IList<Info> GetInfosFavoritasPorMuni(int municipioID)
    {
        return new List<Info>(DataManager.GetInfosFavoritasPorMuni(municipioID));
    }

    public static IList<Info> GetInfosPorMuniCat(int municipioID, int categoriaID)
    {
        return new List<Info>(DataManager.GetInfosPorMuniCat(municipioID, categoriaID));
    }

    public static IList<Info> GetInfoNoticiasPorMuni(int municipioID)
    {
        return new List<Info>(DataManager.GetInfoNoticiasPorMuni(municipioID));
    }

    public static IList<Info> GetInfosPorMunicipio(int municipioID)
    {
        return new List<Info>(DataManager.GetInfosPorMunicipio(municipioID));
    }

    /// <summary>
    /// Returns only a count, without loading rows as GetInfosPorMunicipio does.
    /// </summary>
    public static int GetCountInfosPorMunicipio(int municipioID)
    {
        return DataManager.GetCountInfosPorMunicipio(municipioID);
    }

    /// <summary>
    /// respetarLeido is passed straight to DataManager.SaveInfo, which decides how it affects the
    /// Leido flag.
    /// </summary>
    public static void UpdateInfo(Info info, bool respetarLeido)
    {
        DataManager.SaveInfo(info, respetarLeido);
    }

    public static void UpdateIcoCatIDPorCategoriaID(int icoCatID, int categoriaID)
    {
        DataManager.UpdateIcoCatIDPorCategoriaID(icoCatID, categoriaID);
    }
}
