using Misarex.DL;
using Misarex.DAL;

namespace Misarex.BL.Managers;

public static class MuniCatsManager
{
    static MuniCatsManager()
    {}

    /// <summary>
    /// Recounts the counters of the info's root category (its TipoInfo) and of every category
    /// below it, so the whole chain of the info's category is up to date.
    /// </summary>
    public static void UpdateMuniCat(Info info)
    {
        UpdateManager.UpdateCatRecursive(info.MunicipioID, info.TipoInfo, out _, out _);
    }

    /// <summary>
    /// Stores the counters of one category in one municipality, keeping its Nombre, Orden, Activo
    /// and Color.
    /// </summary>
    public static void UpdateMuniCat(int muniId, int catId, int infoCount, int unreadCount, int infoCountInCat)
    {
        MuniCat mc = MisarexDatabase.GetMuniCat(muniId, catId) ?? new MuniCat() { MunicipioID = muniId, CategoriaID = catId, Activo = true };
        mc.InfoCount = infoCount;
        mc.UnreadCount = unreadCount;
        mc.InfoCountInCat = infoCountInCat;
        DataManager.SaveMuniCat(mc);
    }
}
