/*
 * Static pass-through to DataManager for postal codes, returning either one row by code or every
 * row of a municipality.
 */
using System.Collections.Generic;
using System.Linq;
using Misarex.DL;
using Misarex.DAL;

namespace Misarex.BL.Managers;
public static class CodigosPostalesManager
{
    static CodigosPostalesManager()
    {}

    public static CodigoPostal GetCodigoPostalPorCPostal(int cpostal)
    {
        return DataManager.GetCodigoPostalPorCPostal(cpostal);
    }

    public static IList<CodigoPostal> GetCodigosPostalesDeMunicipio(int muniID) {
        // ToList yields a concrete List, which MunicipiosManager relies on when it casts this
        // result.
        return DataManager.GetCodigosPostalesDeMunicipio(muniID).ToList();
    }
}
