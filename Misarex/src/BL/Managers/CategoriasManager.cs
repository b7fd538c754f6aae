/*
 * Thin static layer over DataManager for categories. Each method passes its arguments through
 * unchanged. The two list methods also sort by ID and copy the result into a list. No state is
 * held, and the static constructor is empty.
 */
using System.Collections.Generic;
using System.Linq;
using Misarex.DL;
using Misarex.DAL;

namespace Misarex.BL.Managers;
public static class CategoriasManager
{
    static CategoriasManager()
    {}

    public static Categoria GetCategoria(string lng, int id2)
    {
        return DataManager.GetCategoria(lng, id2);
    }

    public static CategoriaInfo GetCategoriaInfo(string lng, int id, int muniID)
    {
        return DataManager.GetCategoriaInfo(lng, id, muniID);
    }

    /// <summary>
    /// ToList runs the sorted query once and returns a new list, so adding or removing entries in
    /// it does not change what DataManager holds.
    /// </summary>
    public static IList<Categoria> GetListaCategoriasPorCategoriaPadre(string lng, int padreID2)
    {
        // Ordered by local ID, which follows insertion order.
        return DataManager.GetListaCategoriasPorCategoriaPadre(lng, padreID2).OrderBy(x => x.ID).ToList<Categoria>();
    }

    public static IList<CategoriaInfo> GetListaCategoriasInfoPorCategoriaPadre(string lng, int padreID, int muniID)
    {
        // Same ordering by ID as the plain category list.
        return DataManager.GetListaCategoriasInfoPorCategoriaPadre(lng, padreID, muniID).OrderBy(x => x.ID).ToList<CategoriaInfo>();
    }

    public static void DeleteCategorias()
    {
        DataManager.DeleteCategorias();
    }

    public static void DeleteCategoria(Categoria cat)
    {
        DataManager.DeleteCategoria(cat);
    }

    public static void UpdateCategoria(Categoria cat)
    {
        DataManager.UpdateCategoria(cat);
    }
}
