/*
 * Key/value settings store over DataManager. Reads fall back to the caller's default when no row
 * has that Clave. UpdateParametro(clave, value) loads the existing row, or creates one with that
 * Clave, then sets Valor and saves. Typed helpers build the keys for each municipality's last
 * update time, the last chosen municipality and an Android boot setting.
 */
using System;
using Misarex.DL;
using Misarex.DAL;

namespace Misarex.BL.Managers;
public static class ParametrosManager
{
    static ParametrosManager()
    {
    }

    public static void UpdateParametro(Parametro param)
    {
        DataManager.SaveParametro(param);
    }

    public static Parametro GetParametro(int id)
    {
        return DataManager.GetParametro(id);
    }

    public static Parametro GetParametro(string clave)
    {
        return DataManager.GetParametro(clave);
    }

    public static string GetParametroValue(string clave, string defValue)
    {
        Parametro param = DataManager.GetParametro(clave);
        if (param == null)
            return defValue;
        else
            return param.Valor;
    }

    public static void UpdateParametro(string clave, string value)
    {
        // Reusing the found row keeps its ID. A new Parametro starts with ID 0, and its Clave must
        // not already exist since ParametroPK2 is unique.
        Parametro param = GetParametro(clave);
        if (param == null)
        {
            param = new Parametro();
            param.Clave = clave;
        }
        param.Valor = value;
        UpdateParametro(param);
    }

    private static string FixLengthLastUpd(string lastUpd)
    {
        // A 12-character yyyyMMddHHmm stamp gains "00" seconds to match the 14-character
        // yyyyMMddHHmmss form written below. Null, empty and any other length pass through
        // unchanged.
        if (!string.IsNullOrEmpty(lastUpd) && lastUpd.Length == 12)
            return lastUpd + "00";
        else
            return lastUpd;
    }

    public static string GetParametro_LastUpdated(int muni)
    {
        // The key is per municipality: muni 15 reads lastUpd_15. When that key is absent, the
        // default constant is returned and then padded by the same rule.
        return FixLengthLastUpd(GetParametroValue("lastUpd_" + muni.ToString(), Constants.PARAM_LAST_UPDATED_DEF_VALUE));
    }
    public static void UpdateParametro_LastUpdated(int muni)
    {
        // Stores local time, not UTC, in the 14-character form.
        UpdateParametro("lastUpd_" + muni.ToString(), DateTime.Now.ToString("yyyyMMddHHmmss"));
    }

    public static string GetParametro_LastMuni(string defValue)
    {
        return GetParametroValue(Constants.PARAM_LAST_MUNI, defValue);
    }
    public static void UpdateParametro_LastMuni(string valor)
    {
        UpdateParametro(Constants.PARAM_LAST_MUNI, valor);
    }

    
    public static string GetParametro_AndroidUpdOnBoot()
    {
        return GetParametroValue(Constants.PARAM_ANDROID_UPD_ON_BOOT, Constants.PARAM_ANDROID_UPD_ON_BOOT_DEF_VALUE);
    }
    public static void UpdateParametro_AndroidUpdOnBoot(string valor)
    {
        UpdateParametro(Constants.PARAM_ANDROID_UPD_ON_BOOT, valor);
    }

    public static void DeleteParametro(string clave)
    {
        DataManager.DeleteParametro(clave);
    }
}
