/*
 * Static facade over DataManager for municipalities, with optional loading of their postal codes.
 * The single-row getters fetch a Municipio. When a row is found and loadCps is true, they fill its
 * CodigosPostales through CodigosPostalesManager; otherwise the list is not filled here.
 */
using System.Collections.Generic;
using System.Linq;
using Misarex.DL;
using Misarex.DAL;

namespace Misarex.BL.Managers;
public static class MunicipiosManager
{
    static MunicipiosManager()
    {}

    public static bool HayMunicipios() {
        // True once the Municipio table holds at least one row.
        return MisarexDatabase.CountTable<Municipio>() > 0;
    }

    public static void UpdateMunicipio(Municipio muni, bool saveCps)
    {
        DataManager.SaveMunicipio(muni, saveCps);
    }

    public static void DeleteMunicipio(int muniID)
    {
        DataManager.DeleteMunicipio(muniID);
    }

    public static IList<Municipio> GetMunicipios()
    {
        // Sorted by Poblacion with the default string comparer, where a null Poblacion sorts
        // first.
        return DataManager.GetMunicipios().OrderBy(x => x.Poblacion).ToList<Municipio>();
    }

    public static Municipio GetMunicipio(int muniID, bool loadCps)
    {
        Municipio muni = DataManager.GetMunicipio(muniID);
        // & evaluates both operands, which is harmless here since both are plain booleans; loading
        // runs only for a found row with loadCps set.
        if (muni != null & loadCps)
            LoadHijosDeMunicipio(muni, loadCps);
        return muni; 
    }

    public static Municipio GetMunicipioPorCodigoPostal(int cp, bool loadCps)
    {
        Municipio muni = DataManager.GetMunicipioPorCodigoPostal(cp);
        if (muni != null & loadCps)
            LoadHijosDeMunicipio(muni, loadCps);
        return muni; 
    }

    private static void LoadHijosDeMunicipio(Municipio muni, bool loadCps)
    {
        if (muni != null)
        {
            if (loadCps)
                muni.CodigosPostales = (List<CodigoPostal>)CodigosPostalesManager.GetCodigosPostalesDeMunicipio(muni.ID);
        }
    }

}
