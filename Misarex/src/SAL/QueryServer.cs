/*
 * Wraps the app's calls to the server's JSON API under Helpers.GetHost() + "/api/". Each method
 * builds its own HttpClient and a CancellationTokenSource that cancels after the given number of
 * milliseconds, then sends a JSON body, a multipart form or a query string. It parses the JSON
 * reply and turns it into a result object, string or bool. RecuperarPass, SendCommand and
 * ChkRegidOnServer first call Ping and return early when the host does not answer. Exceptions are
 * caught, written through AppLogManager.AddLog and reported as a failed result instead of being
 * rethrown.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using Misarex.BL.Managers;
using System.Json;
using System.Collections.Generic;
using Misarex.Core;
using System.IO.Compression;
using Android.Util;
using Misarex.BL;

namespace Misarex.SAL
{
    /// <summary>
    /// The class has no fields, so calls share no state here and may run side by side.
    /// </summary>
    public static class QueryServer
    {
        /// <summary>
        /// Posts the email and pass as a JSON object and fills result.incidencias from the reply's
        /// "incidencias" array. Success becomes true only when the server answers "result": true.
        /// Unlike the methods below, it does not call Ping first. MsgError is set only when the
        /// server answers false; a network or parsing failure is just logged and leaves Success
        /// false.
        /// </summary>
        public static async Task<ListadoIncidResult> ListadoIncid(string email, string pass, int timeout)
        {
            var result = new ListadoIncidResult();
            result.Success = false;

            try
            {
                string sJsonReply = "";
                string url = Helpers.GetHost() + "/api/listado_incid/?format=json";

                using (HttpClient httpClient = new HttpClient(new OkHttpNetworkHandler()))
                using (var cancelationTokenSource = new CancellationTokenSource())
                {
                    // The request itself advertises gzip and deflate, which is why the reply body
                    // is decoded by hand below.
                    httpClient.DefaultRequestHeaders.TryAddWithoutValidation("Accept-Encoding", "gzip, deflate");
                    // The token is passed only to PostAsync, which by default buffers the whole
                    // response body before returning, so the decompression below runs outside the
                    // deadline.
                    cancelationTokenSource.CancelAfter(timeout);
                    var oContent = new StringContent(new JsonObject() { { "email", email }, { "pass", pass } }.ToString(), Encoding.UTF8, "application/json");

                    using (var response = await httpClient.PostAsync(url, oContent, cancelationTokenSource.Token))
                    {
                        // A non-2xx status throws here, lands in the catch and ends as Success
                        // false with no MsgError.
                        response.EnsureSuccessStatusCode();

                        using (var contentStream = await response.Content.ReadAsStreamAsync())
                        {

                            // The body is decoded according to the Content-Encoding header,
                            // compared case-insensitively, because the request asks for gzip or
                            // deflate; gzip is checked first, and an absent or unknown encoding is
                            // read as plain text.
                            if (response.Content.Headers.ContentEncoding.Select(x => x.ToLower()).Contains("gzip"))
                                using (var stream = new GZipStream(contentStream, CompressionMode.Decompress))
                                using (var reader = new StreamReader(stream))
                                    sJsonReply = reader.ReadToEnd();
                            else if (response.Content.Headers.ContentEncoding.Select(x => x.ToLower()).Contains("deflate"))
                                using (var stream = new DeflateStream(contentStream, CompressionMode.Decompress))
                                using (var reader = new StreamReader(stream))
                                    sJsonReply = reader.ReadToEnd();
                            else
                                using (var reader = new StreamReader(contentStream))
                                    sJsonReply = reader.ReadToEnd();
                        }
                    }
                }

                // The cast throws if the reply is valid JSON but not an object, for example a
                // top-level array; this is handled by the catch like any other failure.
                var joReply = (JsonObject)JsonObject.Parse(sJsonReply);
                if (joReply.ContainsKey("result"))
                {
                    // The explicit bool conversion throws when "result" is not a JSON boolean, so
                    // a reply such as "result": "true" counts as a failure.
                    bool bResult = (bool)joReply["result"];

                    if (bResult)
                    {
                        // A true result with no "incidencias" key, or with an empty array, still
                        // gives Success = true and an empty list.
                        if (joReply.ContainsKey("incidencias"))
                        {
                            if (((JsonArray)joReply["incidencias"]).Count > 0)
                            {
                                // Items are added one by one. If, say, the third entry fails to
                                // convert, the first two stay in result.incidencias while Success
                                // stays false, so callers should check Success before reading the
                                // list.
                                foreach (JsonObject oReply in ((JsonArray)joReply["incidencias"]))
                                {
                                    Incidencia oIncidencia = new Incidencia()
                                    {
                                        municipio = (string)oReply["municipio"],
                                        titulo = (string)oReply["titulo"],
                                        fecha = DateTime.Parse((string)oReply["fecha"]),
                                        estado = (string)oReply["estado"],
                                        notas = (string)oReply["notas"]
                                    };
                                    result.incidencias.Add(oIncidencia);
                                }
                            }
                        }
                        result.Success = true;
                        return result;
                    }
                    else
                        result.MsgError = joReply.ContainsKey("msg") ? (string)joReply["msg"] : "";
                }              

            }
            catch (Exception ex)
            {
                AppLogManager.AddLog("ListadoIncid exception " + ex.Message + "\n" + ex.StackTrace);
            }
            return result;
        }


        /// <summary>
        /// Asks the server to start password recovery for the email. The server's own result and
        /// msg are passed back as they are, including a false result. A missing "result" key or any
        /// exception gives the fixed message "Error en las comunicaciones" instead.
        /// </summary>
        public static async Task<QueryResult> RecuperarPass(string email, int timeout)
        {
            if (!await Ping(Constants.TimeoutPing))
                return new QueryResult { Success = false, Msg = Constants.PING_FAILED };

            var result = new QueryResult();
            result.Success = false;

            try
            {
                string sJsonReply = "";
                string url = Helpers.GetHost() + "/api/recuperar_pass/?format=json";
                // The content is built before the client. It is sent once inside the using block
                // below.
                var oContent = new StringContent(new JsonObject() { { "email", email } }.ToString(), Encoding.UTF8, "application/json");

                using (HttpClient httpClient = new HttpClient(new OkHttpNetworkHandler()))
                using (var cancelationTokenSource  = new CancellationTokenSource())
                {
                    cancelationTokenSource.CancelAfter(timeout);
                    using (var response = await httpClient.PostAsync(url, oContent, cancelationTokenSource.Token))
                    {
                        response.EnsureSuccessStatusCode();
                        sJsonReply = await response.Content.ReadAsStringAsync();
                    }
                }

                var joReply = (JsonObject)JsonObject.Parse(sJsonReply);
                if (joReply.ContainsKey("result"))
                {
                    return new QueryResult
                    {
                        Success = (bool)joReply["result"],
                        Msg = joReply.ContainsKey("msg") ? (string)joReply["msg"] : ""
                    };
                }
            }
            catch (Exception ex)
            {
                AppLogManager.AddLog("RecuperarPass exception " + ex.Message + "\n" + ex.StackTrace);
            }
            return new QueryResult { Success = false, Msg = "Error en las comunicaciones" };
        }



        /// <summary>
        /// Posts the caller's multipart form to /api/{cmd}/?format=json, so cmd must be a bare path
        /// segment; for example, "alta" gives /api/alta/?format=json. The form is not disposed here
        /// and stays owned by the caller. Replies are read like in RecuperarPass.
        /// </summary>
        public static async Task<QueryResult> SendCommand(string cmd, MultipartFormDataContent form, int timeout)
        {
            if (!await Ping(Constants.TimeoutPing))
                return new QueryResult { Success = false, Msg = Constants.PING_FAILED };

            try
            {
                string sJsonReply = "";
                string url = Helpers.GetHost() + "/api/" + cmd + "/?format=json";

                using (HttpClient httpClient = new HttpClient(new OkHttpNetworkHandler()))
                using (var cancelationTokenSource = new CancellationTokenSource())
                {
                    cancelationTokenSource.CancelAfter(timeout);
                    using (var response = await httpClient.PostAsync(url, form, cancelationTokenSource.Token))
                    {
                        response.EnsureSuccessStatusCode();
                        sJsonReply = await response.Content.ReadAsStringAsync();
                    }
                }

                var joReply = (JsonObject)JsonObject.Parse(sJsonReply);
                if (joReply.ContainsKey("result"))
                {
                    return new QueryResult
                    {
                        Success = (bool)joReply["result"],
                        Msg = joReply.ContainsKey("msg") ? (string)joReply["msg"] : ""
                    };
                }
            }
            catch (Exception ex)
            {
                // The cmd text is put in front of the log line so failures of different endpoints
                // can be told apart.
                AppLogManager.AddLog(cmd + " exception " + ex.Message + "\n" + ex.StackTrace);

                // Only an exception whose message is exactly "Socket closed" is reported as
                // Constants.TIMEOUT. Every other exception falls through to the generic message
                // below.
                if (ex.Message == "Socket closed")
                {
                    var result = new QueryResult();
                    result.Success = false;
                    result.Msg = Constants.TIMEOUT;
                    return result;
                }
            }
            return new QueryResult { Success = false, Msg = "Error en las comunicaciones" };
        }

        /// <summary>
        /// Reports how the server sees this registration id as one of four strings. "Error
        /// Conexión" means the ping failed, and "Registered" or "Not Registered" come from a true
        /// result whose msg is "OK" or "KO". Any other outcome gives "Error". The timeout comes
        /// from Constants.TimeoutOnline, not from a parameter, and plat is sent as a JSON number.
        /// </summary>
        public static async Task<string> ChkRegidOnServer(string regid, int plat)
        {
            if (!await Ping(Constants.TimeoutPing))
                return "Error Conexión";
            try
            {
                string sJsonReply = "";
                string url = Helpers.GetHost() + "/api/chk_regid/?format=json";


                using (HttpClient httpClient = new HttpClient(new OkHttpNetworkHandler()))
                using (var cancelationTokenSource = new CancellationTokenSource())
                {
                    cancelationTokenSource.CancelAfter(Constants.TimeoutOnline);

                    var oContent = new StringContent(new JsonObject { { "regid", regid }, { "plat", plat } }.ToString(), Encoding.UTF8, "application/json");
                    using (var response = await httpClient.PostAsync(url, oContent, cancelationTokenSource.Token))
                    {
                        response.EnsureSuccessStatusCode();
                        sJsonReply = await response.Content.ReadAsStringAsync();
                    }
                }

                var joResult = (JsonObject)JsonObject.Parse(sJsonReply);
                if (joResult.ContainsKey("result"))
                {
                    bool bResult = (bool)joResult["result"];

                    // A true result whose msg is neither "OK" nor "KO", including an absent msg,
                    // drops to the final "Error".
                    if (bResult)
                    {
                        string msg = joResult.ContainsKey("msg") ? (string)joResult["msg"] : "";

                        if (msg == "OK")
                            return "Registered";
                        else if (msg == "KO")
                            return "Not Registered";
                    }
                }
            }
            catch (Exception ex)
            {
                AppLogManager.AddLog("chk_regid exception " + ex.Message + "\n" + ex.StackTrace);
            }

            return "Error";
        }

        /// <summary>
        /// Looks up a postal code and reports its town and province. Being async void, it cannot be
        /// awaited. The outcome reaches the caller only through the callback, which is called once
        /// after the request has finished, whether it worked or not.
        /// </summary>
        public static async void ExisteCP(int cPostal, int timeout,Action<ExisteCPResult> callback)
        {
            var result = new ExisteCPResult();
            result.Success = false;

            try
            {
                string sJsonReply = "";
                Random random_device = new Random();
                // The random t1 value gives each request a different URL, so a cached reply for
                // the same postal code is not reused.
                string url = Helpers.GetHost() + "/api/qcp2?cp=" + cPostal.ToString() + "&format=json&t1=" + random_device.Next().ToString();
                using (HttpClient httpClient = new HttpClient(new OkHttpNetworkHandler()))
                using (var cancelationTokenSource = new CancellationTokenSource())
                {
                    cancelationTokenSource.CancelAfter(timeout);
                    // No status check is made here. An error response whose body is still JSON
                    // with "result" false is handled as a normal "not found". A non-JSON body
                    // makes Parse throw, and MsgError then carries the exception message.
                    using (var response = await httpClient.GetAsync(new Uri(url), cancelationTokenSource.Token))
                        sJsonReply = await response.Content.ReadAsStringAsync();
                }

                var joResult = (JsonObject)JsonObject.Parse(sJsonReply);
                if (joResult.ContainsKey("result") && (bool)joResult["result"])
                {
                    if (joResult.ContainsKey("poblacion") && joResult.ContainsKey("provincia"))
                    {
                        string poblacion = (string)joResult["poblacion"];
                        string provincia = (string)joResult["provincia"];
                        // Both names must be non-empty. Otherwise the callback gets Success =
                        // false with MsgError left unset, which is how a "code not found" reply
                        // differs from a thrown error.
                        if (!string.IsNullOrEmpty(poblacion) && !string.IsNullOrEmpty(provincia))
                        {
                            result.Success = true;
                            result.CPostal = cPostal;
                            result.Poblacion = poblacion;
                            result.Provincia = provincia;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AppLogManager.AddLog("ExisteCP exception " + ex.Message + "\n" + ex.StackTrace);
                result.MsgError = ex.Message;
            }

            callback(result);
        }

        /// <summary>
        /// Any response that arrives within the timeout counts as reachable, whatever its status
        /// code, because the status is never checked. A timeout, DNS failure or refused connection
        /// returns false. Unlike the other calls, this one uses HttpClient's default handler rather
        /// than OkHttpNetworkHandler.
        /// </summary>
        public static async Task<bool> Ping(int timeout)
        {
            try
            {
                Random random_device = new Random();
                string url = Helpers.GetHost() + "/api/qping?t1=" + random_device.Next().ToString();
                using (HttpClient httpClient = new HttpClient())
                using (var cancelationTokenSource = new CancellationTokenSource())
                {
                    cancelationTokenSource.CancelAfter(timeout);
                    using (var response = await httpClient.GetAsync(new Uri(url), cancelationTokenSource.Token))
                        await response.Content.ReadAsStringAsync();
                }

                return true;

            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Sends the registration id, the platform as a string, and every municipality from
        /// MunicipiosManager with its notification preference, and returns whether the server
        /// accepted them. Returns false on a rejection, on a reply without "Result" and on any
        /// exception.
        /// </summary>
        public static async Task<bool> RegisterOnServer(string registrationId, string plataforma, int timeout)
        {
            bool bResult = false;

            try
            {

                string sJsonReply = "";
                Random random_device = new Random();
                string url = Helpers.GetHost() + "/api/oper_id/?format=json" + "&t1=" + random_device.Next().ToString();

                using (HttpClient httpClient = new HttpClient(new OkHttpNetworkHandler()))
                using (var cancelationTokenSource = new CancellationTokenSource())
                {
                    var joMsg = new JsonObject();
                    joMsg.Add(new KeyValuePair<string, JsonValue>("regid", new JsonPrimitive(registrationId)));
                    joMsg.Add(new KeyValuePair<string, JsonValue>("plat", new JsonPrimitive(plataforma)));

                    var munis = new JsonArray();
                    var configs = new JsonArray();
                    // munis and configs are filled in the same loop, so configs[i] belongs to
                    // munis[i]. With municipalities 5 and 9, the body carries munis [5, 9] and
                    // configs [pref(5), pref(9)].
                    foreach (Municipio oMunicipio in MunicipiosManager.GetMunicipios())
                    {
                        munis.Add(new JsonPrimitive(oMunicipio.ID));
                        configs.Add(Helpers.GetPrefNotif(oMunicipio.ID));
                    }
                    joMsg.Add(new KeyValuePair<string, JsonValue>("munis", munis));
                    joMsg.Add(new KeyValuePair<string, JsonValue>("configs", configs));
                    // A second random value, t2, goes in the body in addition to t1 in the URL, so
                    // no two request bodies are identical.
                    joMsg.Add("t2", random_device.Next());

                    var oContent = new StringContent(joMsg.ToString(), Encoding.UTF8, "application/json");

                    cancelationTokenSource.CancelAfter(timeout);
                    using (var response = await httpClient.PostAsync(url, oContent, cancelationTokenSource.Token))
                    {
                        response.EnsureSuccessStatusCode();
                        sJsonReply = await response.Content.ReadAsStringAsync();
                    }
                }

                // This endpoint answers with the keys "Result" and "AdInfo" rather than the
                // lower-case "result" and "msg" read elsewhere, so the parsing here cannot be
                // shared with the other methods.
                var joReply = JsonValue.Parse(sJsonReply);
                if (joReply.ContainsKey("Result") && (bool)joReply["Result"])
                {
                    bResult = true;
                    AppLogManager.AddLog("ROS ok");
                    return bResult;
                }
                // A false Result is only logged, with AdInfo when present. A reply that has no
                // "Result" key at all returns false without any log entry.
                if (joReply.ContainsKey("Result") && (bool)joReply["Result"] == false)
                {
                    String adinfo = String.Empty;
                    if (joReply.ContainsKey("AdInfo")) { adinfo = (string)joReply["AdInfo"]; }
                    AppLogManager.AddLog("ROS Error: servidor.example devolvio result=false " + adinfo);
                }

            }
            catch (Exception ex)
            {
                AppLogManager.AddLog("ROS exception " + ex.Message + "\n" + ex.StackTrace);
            }

            return bResult;
        }
    }
}
