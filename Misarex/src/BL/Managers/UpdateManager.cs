using System;
using System.Collections.Generic;
using System.Json;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Misarex.Core;
using Misarex.DL;
using Misarex.DAL;
using Misarex.SAL;

namespace Misarex.BL.Managers;

public enum UpdateType
{
    Initialization,
    FullData
}

/// <summary>
/// Loads the seed data and keeps the local data in step with the server.
/// </summary>
public static class UpdateManager
{
    /// <summary>
    /// Raised with an UpdateFinishedEventArgs when a seed load or a server refresh ends.
    /// </summary>
    public static event EventHandler UpdateFinished;

    private static readonly SemaphoreSlim updating = new SemaphoreSlim(1);

    static UpdateManager()
    {}

    /// <summary>
    /// True once the seed categories are stored.
    /// </summary>
    public static bool HasDataAlready
    {
        get { return MisarexDatabase.CountTable<Categoria>() > 0; }
    }

    /// <summary>
    /// Replaces the category tree and upserts the parameters of the seed XML. Always raises
    /// UpdateFinished(Initialization), with Success false when the XML can't be read or stored.
    /// </summary>
    public static void UpdateFromFile(string xml)
    {
        bool success = false;
        try
        {
            SeedData seed = MisarexSiteParser.DeserializeSeedData(xml);
            if (seed != null)
            {
                SetIcoID(seed.Categorias);
                DataManager.DeleteCategorias();
                DataManager.InsertCategorias(seed.Categorias);
                DataManager.SaveParametros(seed.Parametros);
                success = true;
            }
        }
        catch (Exception ex)
        {
            AppLogManager.AddLog("UpdateFromFile exception " + ex.Message + "\n" + ex.StackTrace);
        }
        UpdateFinished?.Invoke(null, new UpdateFinishedEventArgs(UpdateType.Initialization, success));
    }

    /// <summary>
    /// The seed names each category's icon; the app's drawable of that name gives IcoID (0 where no
    /// app is running, as in the core's own tests).
    /// </summary>
    private static void SetIcoID(IEnumerable<Categoria> cats)
    {
        var ctx = Application.Context;
        foreach (Categoria cat in cats)
        {
            cat.IcoID = ctx == null || string.IsNullOrEmpty(cat.Ico) ? 0 : ctx.Resources.GetIdentifier(cat.Ico, "drawable", ctx.PackageName);
            SetIcoID(cat.CatHijas);
        }
    }

    /// <summary>
    /// Asks the server for what changed since each municipality's last update (and for the
    /// municipality of cpostal when it is > 0) and stores it. Always calls back and raises
    /// UpdateFinished(FullData); called from the UI thread, both come back on it.
    /// </summary>
    public static async void RefreshDataFromServer(int cpostal, int timeout, bool showMensaje, string source, Action<UpdateFinishedEventArgs> callback)
    {
        bool success = false;
        await updating.WaitAsync();
        InfoManager.IsUpdating = true;
        try
        {
            IList<Municipio> munis = MunicipiosManager.GetMunicipios();
            var ids = new JsonArray();
            var lastUpds = new JsonArray();
            foreach (Municipio muni in munis)
            {
                ids.Add(new JsonPrimitive(muni.ID));
                lastUpds.Add(ParametrosManager.GetParametro_LastUpdated(muni.ID));
            }
            var joMsg = new JsonObject();
            joMsg.Add(new KeyValuePair<string, JsonValue>("munis", ids));
            joMsg.Add(new KeyValuePair<string, JsonValue>("lastUpds", lastUpds));
            joMsg.Add(Constants.PARAM_LAST_UPDATED_PARAMS, ParametrosManager.GetParametroValue(Constants.PARAM_LAST_UPDATED_PARAMS, Constants.PARAM_LAST_UPDATED_DEF_VALUE));
            if (cpostal > 0)
                joMsg.Add("cp", cpostal);
            joMsg.Add("proto", Constants.proto);
            joMsg.Add("lng", Constants.CurLang);

            ServerData sd = await MisarexSiteParser.GetServerData(Helpers.GetHost() + "/api/datos/?format=json", joMsg.ToString(), timeout);
            // LastUpd is set last by the parser, so a reply that was only partly read is not stored
            if (sd != null && sd.LastUpd != null)
            {
                await Task.Run(() => SaveServerData(sd, munis));
                success = cpostal <= 0 || MunicipiosManager.GetMunicipioPorCodigoPostal(cpostal, false) != null;
            }
        }
        catch (Exception ex)
        {
            AppLogManager.AddLog("RefreshDataFromServer exception " + ex.Message + "\n" + ex.StackTrace);
        }
        finally
        {
            InfoManager.IsUpdating = false;
            updating.Release();
        }

        var args = new UpdateFinishedEventArgs(UpdateType.FullData, success) { CPostal = cpostal, ShowMensaje = showMensaje, UpdateSource = source };
        callback?.Invoke(args);
        UpdateFinished?.Invoke(null, args);
    }

    private static void SaveServerData(ServerData sd, IList<Municipio> munis)
    {
        DataManager.SaveParametros(sd.Parametros);
        DataManager.UpdateCategorias(sd.Categorias);
        DataManager.SaveMunicipios(sd.Municipios, true);
        DataManager.SaveInfos(sd.Infos, true);
        foreach (PersoCat pc in sd.PersoCats)
        {
            MuniCat mc = MisarexDatabase.GetMuniCat(pc.idMuni, pc.idCat) ?? new MuniCat() { MunicipioID = pc.idMuni, CategoriaID = pc.idCat };
            mc.Nombre = pc.Nombre;
            mc.Orden = pc.Orden;
            mc.Activo = pc.Activo;
            mc.Color = pc.Color;
            DataManager.SaveMuniCat(mc);
        }
        foreach (Categoria cat in MisarexDatabase.GetItems<Categoria>())
            InfoManager.UpdateIcoCatIDPorCategoriaID(cat.IcoID, cat.ID2);

        IList<Categoria> roots = CategoriasManager.GetListaCategoriasPorCategoriaPadre(Constants.CurLang, 0);
        foreach (Municipio muni in MunicipiosManager.GetMunicipios())
        {
            foreach (Categoria root in roots)
                UpdateCatRecursive(muni.ID, root.ID2, out _, out _);
        }

        foreach (int muniId in munis.Select(x => x.ID).Union(sd.Municipios.Select(x => x.ID)))
            ParametrosManager.UpdateParametro("lastUpd_" + muniId.ToString(), sd.LastUpd);
        ParametrosManager.UpdateParametro(Constants.PARAM_LAST_UPDATED_PARAMS, sd.LastUpd);
    }

    /// <summary>
    /// Recomputes and stores the counters of catId and its descendants in a municipality:
    /// InfoCountInCat = infos directly in the category, InfoCount = with descendants, UnreadCount =
    /// unread infos with descendants that count (Helpers.MustCountLeido).
    /// </summary>
    public static void UpdateCatRecursive(int muniId, int catId, out int infoCount, out int unreadCount)
    {
        string notif = "#" + Helpers.GetPrefNotif(muniId) + "#";
        IList<Info> own = InfoManager.GetInfosPorMuniCat(muniId, catId);
        infoCount = own.Count;
        unreadCount = own.Count(x => !x.Leido && Helpers.MustCountLeido(x, notif));
        foreach (Categoria hija in CategoriasManager.GetListaCategoriasPorCategoriaPadre(Constants.CurLang, catId))
        {
            int hijaCount, hijaUnread;
            UpdateCatRecursive(muniId, hija.ID2, out hijaCount, out hijaUnread);
            infoCount += hijaCount;
            unreadCount += hijaUnread;
        }
        MuniCatsManager.UpdateMuniCat(muniId, catId, infoCount, unreadCount, own.Count);
    }
}
