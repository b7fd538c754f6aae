/*
 * Turns replies from the server into the app's data objects. GetServerData pings the host, posts a
 * JSON request, decodes a reply that may be gzip or deflate compressed, and hands the parsed root
 * object to DeserializeServerData. DeserializeServerData fills a ServerData section by section and
 * passes each town and each info item to DeserializeMunicipio and DeserializeInfo.
 * DeserializeSeedData separately reads an XML document into SeedData. Each method catches failures
 * of its parsing or request, logs them through AppLogManager and returns null or what it had built
 * so far, so callers must check the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Android.OS;
using Android.Telephony;
using Android.Util;

using System.IO;
using System.Xml.Serialization;
using System.Collections;
using System.Threading.Tasks;

using System.Json;
using System.Net.Http;

using Misarex.BL;
using Misarex.BL.Managers;
using Misarex.DAL;
using System.Threading;
using System.IO.Compression;
using System.Net.Http.Headers;

namespace Misarex.SAL
{
    public static class MisarexSiteParser
    {
        /// <summary>
        /// Returns null when the XML cannot be read or does not match SeedData; the cause only goes
        /// to the log.
        /// </summary>
        internal static SeedData DeserializeSeedData(string xml)
        {
            SeedData seedData = null;
            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(SeedData));
                StringReader reader = new StringReader(xml);

                seedData = (SeedData)xs.Deserialize(reader);
            }
            catch (Exception ex)
            {
                AppLogManager.AddLog("DeserializeSeedData exception " + ex.Message + "\n" + ex.StackTrace);
            }
            return seedData;
        }

        /// <summary>
        /// Returns null when the ping within Constants.TimeoutPing fails, on a network error, or on
        /// a status outside 2xx (EnsureSuccessStatusCode throws). It also returns null on
        /// cancellation after timeout milliseconds, or when the body is not a JSON object.
        /// Otherwise it returns whatever DeserializeServerData gives, which may itself be null.
        /// </summary>
        public async static Task<ServerData> GetServerData(string url, string sPostData, int timeout)
        {
            if (!await QueryServer.Ping(Constants.TimeoutPing))
                return null;

            string sJson= "";
            try
            {
                // https://stackoverflow.com/questions/49355597/netstandard-automaticdecompression-ignored

                using (HttpClient httpClient = new HttpClient(new OkHttpNetworkHandler()))
                {
                    // Compression is requested explicitly, so the body is decoded by hand below
                    // according to the reply's Content-Encoding header.
                    httpClient.DefaultRequestHeaders.TryAddWithoutValidation("Accept-Encoding", "gzip, deflate");

                    CancellationTokenSource cts = new CancellationTokenSource();
                    // For example, a timeout of 10000 (Constants.TimeoutOnline) cancels the
                    // request after ten seconds. The cancellation surfaces as an exception, which
                    // the catch turns into null.
                    cts.CancelAfter(timeout);

                    using (HttpResponseMessage response = await httpClient.PostAsync(url, new StringContent(sPostData, System.Text.Encoding.UTF8, "application/json"), cts.Token))
                    {
                        response.EnsureSuccessStatusCode();

                        using (var contentStream = await response.Content.ReadAsStreamAsync())
                        {
                            // Header values are lower-cased before comparing, so "GZIP" also
                            // matches. Gzip is checked before deflate, and a reply with neither is
                            // read as is, in UTF-8 or in the encoding StreamReader detects from a
                            // byte order mark.
                            if (response.Content.Headers.ContentEncoding.Select(x => x.ToLower()).Contains("gzip"))
                            {
                                using (var decompress = new GZipStream(contentStream, CompressionMode.Decompress))
                                using (var reader = new StreamReader(decompress))
                                {
                                    sJson = reader.ReadToEnd();
                                }
                            }
                            else
                                if (response.Content.Headers.ContentEncoding.Select(x => x.ToLower()).Contains("deflate"))
                                {
                                    using (var decompress = new DeflateStream(contentStream, CompressionMode.Decompress))
                                    using (var reader = new StreamReader(decompress))
                                    {
                                        sJson = reader.ReadToEnd();
                                    }
                                } 
                                else using (var reader = new StreamReader(contentStream))
                                     {
                                        sJson = reader.ReadToEnd();
                                     }
                        }
                    }   // response
                }   // httpClient

                // The cast throws if the root is an array or a primitive; that lands in the catch
                // and yields null.
                return DeserializeServerData((JsonObject)JsonValue.Parse(sJson));
            }
            catch (Exception ex)
            {
                AppLogManager.AddLog("GetServerData exception " + ex.Message + "\n" + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Returns null unless the root has "result" set to true. After that point a failure does
        /// not reset serverData, so a partly filled object can come back.
        /// </summary>
        private static ServerData DeserializeServerData(IDictionary<string, JsonValue> json)
        {
            ServerData serverData = null;

             try
            {
                if (json.ContainsKey("result") && (bool)json["result"])
                {
                    serverData = new ServerData();

                    // Params, categories and personalised categories have no catch per entry. One
                    // entry with a missing or wrongly typed field ends the whole parse and leaves
                    // every later section unfilled.
                    if (json.ContainsKey("params") && ((JsonArray)json["params"]).Count > 0)
                    {
                        foreach (JsonValue param in (JsonArray)json["params"])
                        {
                            Parametro parametro = new Parametro() { 
                                Clave = (string)param["k"],
                                Valor = (string)param["v"],
                            };

                            serverData.Parametros.Add(parametro);
                        }
                    }

                    if (json.ContainsKey("cats") && ((JsonArray)json["cats"]).Count > 0)
                    {
                        foreach (JsonValue cat in (JsonArray)json["cats"])
                        {
                            // The server sends no language, so every category is stamped with
                            // Constants.CurLang.
                            Categoria categoria = new Categoria() { 
                                ID2 = (int)cat["id"],
                                Nombre = (string)cat["nom"],
                                CatPadreID2 = (int)cat["pad"],
                                Idioma = Constants.CurLang,
                                TipoInfo = (sbyte)cat["tin"],
                            };
                            
                            serverData.Categorias.Add(categoria);
                        }
                    }

                    if (json.ContainsKey("pcats") && ((JsonArray)json["pcats"]).Count > 0)
                    {
                        foreach (JsonValue pcat in (JsonArray)json["pcats"])
                        {
                            PersoCat persoCat = new PersoCat() { 
                                idMuni = (int)pcat["idMuni"],
                                idCat = (int)pcat["idCat"],
                                Nombre = (string)pcat["Nombre"],
                                Orden = (int)pcat["Orden"],
                                Activo = (bool)pcat["Activo"],
                                Color = (string)pcat["Color"]                                
                            };

                            serverData.PersoCats.Add(persoCat);
                        }
                    }

                    if (json.ContainsKey("munis") && ((JsonArray)json["munis"]).Count > 0)
                    {
                        foreach (JsonValue muniValue in (JsonArray)json["munis"])
                        {
                            // A bad town or item makes its own parser return null and is skipped
                            // here, so it does not stop the rest of the batch.
                            Municipio municipio = DeserializeMunicipio((JsonObject)muniValue);
                            if (municipio != null)
                                serverData.Municipios.Add(municipio);
                        }
                    }

                    if (json.ContainsKey("infos") && ((JsonArray)json["infos"]).Count > 0)
                    {
                        foreach (JsonValue infoValue in (JsonArray)json["infos"])
                        {
                            Info info = DeserializeInfo((JsonObject)infoValue);
                            if (info != null)
                                serverData.Infos.Add(info);
                        }
                    }

                    // lastUpd se mueve abajo del Parse de Municipio/Info porque la último cosa que se hace tiene que ser asignar la fecha
                    if (json.ContainsKey("lastUpd"))
                    {
                        // Since the catch returns the partial object, this assignment only happens
                        // when every section above parsed without error.
                        serverData.LastUpd = (string)json["lastUpd"];
                    }
                }
            }
            catch (Exception ex)
            {
                AppLogManager.AddLog("DeserializeServerData exception " + ex.Message + "\n" + ex.StackTrace);
            }

            return serverData;
        }

        /// <summary>
        /// Returns null for an id of zero or less, or when a required field fails to read. Optional
        /// text fields default to String.Empty.
        /// </summary>
        private static Municipio DeserializeMunicipio(IDictionary<string, JsonValue> j)
        {
            Municipio municipio = null;
            try
            {
                if ((int)j["id"] > 0)
                {
                    municipio = new Municipio();
                    municipio.ID = (int)j["id"];
                    municipio.Poblacion = (string)j["pob"];
                    municipio.Provincia = (string)j["pro"];
                    municipio.TelAmbulancia = j.ContainsKey("tamb") ? (string)j["tamb"] : String.Empty;
                    municipio.TelEmergencias = j.ContainsKey("temer") ? (string)j["temer"] : String.Empty;
                    municipio.TelForestales = j.ContainsKey("tfor") ? (string)j["tfor"] : String.Empty;
                    municipio.TelGuardiaCivil = j.ContainsKey("tgc") ? (string)j["tgc"] : String.Empty;
                    municipio.TelPolicia = j.ContainsKey("tpol") ? (string)j["tpol"] : String.Empty;
                    municipio.TelBomberos = j.ContainsKey("tbom") ? (string)j["tbom"] : String.Empty;
                    municipio.InfoTels = j.ContainsKey("infotels") ? (string)j["infotels"] : String.Empty;
                    // "vp", "vbvda", "vlog" and "cps" are required; if one is missing the
                    // exception drops the town.
                    municipio.VPortada = (short)j["vp"];
                    municipio.Bienvenida = j.ContainsKey("bvda") ? (string)j["bvda"] : String.Empty;
                    municipio.VImgBienvenida = (short)j["vbvda"];
                    municipio.VLogotipo = (short)j["vlog"];
                    municipio.EquipoGobierno = j.ContainsKey("egob") ? (string)j["egob"] : String.Empty;

                    // Añadir códigos postales
                    foreach (JsonValue valueCP in (JsonArray)j["cps"])
                    {
                        int iCP;
                        // Codes come as numbers or as strings; a string's ToString is quoted JSON.
                        string sCP = valueCP.JsonType == JsonType.String ? (string)valueCP : valueCP.ToString();
                        // Example: with cps of [28001, "28001", "0", "x"], the number and the
                        // string both parse to 28001 and the second copy is dropped by the All
                        // check. "0" fails the greater-than-zero test and "x" fails TryParse,
                        // leaving one postal code.
                        if (!String.IsNullOrEmpty(sCP) && int.TryParse(sCP, out iCP) && iCP > 0)
                            if (municipio.CodigosPostales.All(x => x.CPostal != iCP)) {
                                municipio.CodigosPostales.Add(new CodigoPostal() { CPostal = iCP });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AppLogManager.AddLog("DeserializeMunicipio exception " + ex.Message + "\n" + ex.StackTrace);
                // Clearing the half-built town makes the caller skip it instead of storing one
                // that lacks its later fields or postal codes.
                municipio = null;
            }

            return municipio;
        }

        /// <summary>
        /// Required fields are id, tinf, muni, fec and cat, and a missing or unreadable one returns
        /// null. Distance, rooms, bedrooms, toilets, surface and price default to -1 when absent,
        /// other optional numbers default to 0, and the event dates default to DateTime.MinValue.
        /// </summary>
        private static Info DeserializeInfo(IDictionary<string, JsonValue> j)
        {
            Info info = null;
            try
            {
                // The object is created before any field is read; a failure part way returns null,
                // so the item is dropped.
                info = new Info();
                info.ID = (int)j["id"];
                info.TipoInfo = (sbyte)j["tinf"];
                info.SubtipoInfo = j.ContainsKey("stinf") ? (sbyte)j["stinf"] : ((sbyte)0);
                info.MunicipioID = (int)j["muni"];
                info.Titulo = j.ContainsKey("tit") ? (string)j["tit"] : String.Empty;
                // DateTime.Parse uses the device's current culture, so "fec", "fev" and "fevf"
                // must be in a format that culture accepts; otherwise the item is dropped.
                info.Fecha = DateTime.Parse((string)j["fec"]);
                info.FechaEvento = j.ContainsKey("fev") ? DateTime.Parse((string)j["fev"]) : DateTime.MinValue;
                info.FechaEventoFin = j.ContainsKey("fevf") ? DateTime.Parse((string)j["fevf"]) : DateTime.MinValue;
                info.Texto = j.ContainsKey("dt") ? (string)j["dt"] : String.Empty;
                info.CategoriaID = (int)j["cat"];
                info.SubcategoriaID = j.ContainsKey("subc") ? (int)j["subc"] : 0;
                info.Imagen = j.ContainsKey("img") ? ((string)j["img"]) : String.Empty;
                info.NumImages = j.ContainsKey("nimgs") ? (short)j["nimgs"] : (short)0;
                info.VGallery = j.ContainsKey("vgal") ? (short)j["vgal"] : (short)0;
                info.EMail = j.ContainsKey("mail") ? (string)j["mail"] : String.Empty;
                info.LngGps = j.ContainsKey("lnggps") ? (string)j["lnggps"] : String.Empty;
                info.LatGps = j.ContainsKey("latgps") ? (string)j["latgps"] : String.Empty;
                info.Web = j.ContainsKey("web") ? (string)j["web"] : String.Empty;
                info.Telefono = j.ContainsKey("tel") ? (string)j["tel"] : String.Empty;
                info.Direccion = j.ContainsKey("dir") ? (string)j["dir"] : String.Empty;
                info.DistanciaCentro = j.ContainsKey("dist") ? (int)j["dist"] : -1;
                info.Habitaciones = j.ContainsKey("hab") ? (sbyte)j["hab"] : ((sbyte)-1);
                info.Dormitorios = j.ContainsKey("dorm") ? (sbyte)j["dorm"] : ((sbyte)-1);
                info.Aseos = j.ContainsKey("ase") ? (sbyte)j["ase"] : ((sbyte)-1);
                info.Superficie = j.ContainsKey("sup") ? (short)j["sup"] : ((short)-1);
                info.Precio = j.ContainsKey("pre") ? (double)j["pre"] : ((double)-1);
                info.DificultadRuta = j.ContainsKey("difr") ? (sbyte)j["difr"] : ((sbyte)0);
                info.TipoRuta = j.ContainsKey("tipr") ? (sbyte)j["tipr"] : ((sbyte)0);
                info.DuracionRuta = j.ContainsKey("durr") ? (int)j["durr"] : 0;
            }
            catch (Exception ex)
            {
                AppLogManager.AddLog("DeserializeInfo exception " + ex.Message + "\n" + ex.StackTrace);
                info = null;
            }

            return info;
        }
    }
}
