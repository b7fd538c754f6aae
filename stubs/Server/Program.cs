// Stand-in of the municipal notices server (avisos municipales). It answers the calls that
// Misarex/src/SAL (QueryServer, MisarexSiteParser) makes, computing every reply from the data
// file (data.json, re-read when its last-write time changes) and the request. State created by
// requests (registered ids, sent commands) lives in memory only. Not the real server.
//
// Start: dotnet run --project stubs/Server -- --urls http://127.0.0.1:PORT [--data PATH]

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

// Serves the app's API calls through ASP.NET Core minimal endpoints. Handlers that need the data
// file call the shared DataStore, whose Get reloads it when its write time changes, and the shared
// MemoryState keeps sent commands and push registrations behind a single lock. In the sync reply,
// stamps are 14-digit strings compared ordinally. An item goes out only when its stamp is later
// than the one the app sent for its town. The geocoding route answers in the shape of Google's
// reverse-geocoding reply.
var builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);

// --data PATH; a relative PATH is looked up in the current directory, then in $PWD (dotnet run
// starts the program in the project directory, while the shell that ran it is in $PWD).
string dataPath = builder.Configuration["data"];
if (string.IsNullOrEmpty(dataPath)) dataPath = Path.Combine(AppContext.BaseDirectory, "data.json");
else if (!Path.IsPathRooted(dataPath) && !File.Exists(dataPath) && !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PWD")))
    dataPath = Path.Combine(Environment.GetEnvironmentVariable("PWD"), dataPath);
dataPath = Path.GetFullPath(dataPath);
var store = new DataStore(dataPath);
try { store.Get(); }
catch (Exception ex)
{
    Console.Error.WriteLine("Cannot read the data file " + dataPath + ": " + ex.Message);
    return 1;
}
Console.WriteLine("Data file: " + dataPath);

var state = new MemoryState();
var app = builder.Build();

app.Use(async (ctx, next) =>
{
    await next();
    Console.WriteLine($"{ctx.Request.Method} {ctx.Request.Path}{ctx.Request.QueryString} -> {ctx.Response.StatusCode}");
});

// 1. Reachability check: any 200 reply.
app.MapGet("/api/qping", (HttpRequest req) =>
    J.Reply(new JsonObject { ["result"] = true, ["t1"] = (string)req.Query["t1"] ?? "" }));

// 2. Town and province owning a postcode.
app.MapGet("/api/qcp2", (HttpRequest req) =>
{
    Data d = store.Get();
    JsonObject muni = int.TryParse(req.Query["cp"], out int cp) ? d.MuniByCp(cp) : null;
    return J.Reply(new JsonObject
    {
        ["result"] = muni != null,
        ["poblacion"] = muni == null ? "" : J.Str(muni["pob"]),
        ["provincia"] = muni == null ? "" : J.Str(muni["pro"]),
    });
});

// 3. A user's incidents: those in the data file plus those sent through send commands. A user is
// one of the data file's, or the e-mail and password of an incident sent (envio_incid).
app.MapPost("/api/listado_incid", async (HttpRequest req) =>
{
    JsonObject body = await J.ReadBody(req);
    if (body == null) return J.Fail("Petición no válida");
    string email = J.Str(body["email"]), pass = J.Str(body["pass"]);
    JsonObject user = store.Get().User(email);
    if (user != null ? J.Str(user["pass"]) != pass : !state.IncidentPasswords(email).Contains(pass)) return J.Fail("Usuario o contraseña incorrectos");
    var list = new JsonArray();
    foreach (JsonNode n in (user?["incidencias"] as JsonArray) ?? new JsonArray())
        list.Add(new JsonObject
        {
            ["municipio"] = J.Str(n["municipio"]) ?? "", ["titulo"] = J.Str(n["titulo"]) ?? "",
            ["fecha"] = J.Str(n["fecha"]) ?? "", ["estado"] = J.Str(n["estado"]) ?? "", ["notas"] = J.Str(n["notas"]) ?? "",
        });
    foreach (SentCommand c in state.SentBy(email))
        list.Add(new JsonObject
        {
            ["municipio"] = c.Municipio(store.Get()), ["titulo"] = c.First(c.Cmd, "titulo", "tit", "asunto", "tipo", "descripcion"),
            ["fecha"] = c.At.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture), ["estado"] = "Pendiente",
            ["notas"] = c.First("", "notas", "texto", "dt", "descripcion", "comentario"),
        });
    return J.Reply(new JsonObject { ["result"] = true, ["incidencias"] = list });
});

// 4. Password reminder for a known user.
app.MapPost("/api/recuperar_pass", async (HttpRequest req) =>
{
    JsonObject body = await J.ReadBody(req);
    string email = body == null ? null : J.Str(body["email"]);
    if (store.Get().User(email) == null && !state.IncidentPasswords(email).Any()) return J.Fail("El correo " + (email ?? "") + " no está registrado");
    return J.Reply(new JsonObject { ["result"] = true, ["msg"] = "Se ha enviado la contraseña a " + email });
});

// 6. Is a push registration id known (registered through oper_id)?
app.MapPost("/api/chk_regid", async (HttpRequest req) =>
{
    JsonObject body = await J.ReadBody(req);
    if (body == null) return J.Fail("Petición no válida");
    return J.Reply(new JsonObject { ["result"] = true, ["msg"] = state.HasRegid(J.Str(body["regid"])) ? "OK" : "KO" });
});

// 7. Push registration: regid -> platform and towns with their notification configs.
app.MapPost("/api/oper_id", async (HttpRequest req) =>
{
    JsonObject body = await J.ReadBody(req);
    string regid = body == null ? null : J.Str(body["regid"]);
    JsonArray munis = body?["munis"] as JsonArray ?? new JsonArray(), configs = body?["configs"] as JsonArray ?? new JsonArray();
    string error = body == null ? "Petición no válida" : string.IsNullOrEmpty(regid) ? "Falta regid"
        : munis.Count != configs.Count ? "munis y configs no tienen la misma longitud" : null;
    if (error != null) return J.Reply(new JsonObject { ["Result"] = false, ["AdInfo"] = error });
    var towns = new Dictionary<int, string>();
    for (int i = 0; i < munis.Count; i++)
        if (J.TryInt(munis[i], out int id)) towns[id] = J.Str(configs[i]) ?? "";
    string plat = J.Str(body["plat"]) ?? "";
    state.Register(regid, plat, towns);
    return J.Reply(new JsonObject { ["Result"] = true, ["AdInfo"] = $"Registrado {regid} ({plat}) en {towns.Count} municipio(s)" });
});

// 8. Data sync.
app.MapPost("/api/datos", async (HttpRequest req) =>
{
    JsonObject body = await J.ReadBody(req);
    if (body == null || body["proto"] == null) return J.Reply(new JsonObject { ["result"] = false });
    Data d = store.Get();

    // Stamp per requested town; the town owning cp gets the zero stamp (everything).
    var wanted = new Dictionary<int, string>();
    JsonArray reqMunis = body["munis"] as JsonArray ?? new JsonArray(), reqStamps = body["lastUpds"] as JsonArray ?? new JsonArray();
    for (int i = 0; i < reqMunis.Count; i++)
        if (J.TryInt(reqMunis[i], out int id))
            Want(wanted, id, Stamps.Norm(i < reqStamps.Count ? J.Str(reqStamps[i]) : null) ?? Stamps.Zero);
    if (J.TryInt(body["cp"], out int cp) && cp > 0 && d.MuniByCp(cp) is JsonObject cpMuni && J.TryInt(cpMuni["id"], out int cpId))
        Want(wanted, cpId, Stamps.Zero);

    var reply = new JsonObject { ["result"] = true };
    var pars = new JsonArray(); var cats = new JsonArray();
    string lastUpdParams = Stamps.Norm(J.Str(body["lastUpdParams"])) ?? Stamps.Zero;
    if (string.CompareOrdinal(d.Upd(d.Root["params"] as JsonObject), lastUpdParams) > 0)
    {
        foreach (JsonNode p in (d.Root["params"]?["items"] as JsonArray) ?? new JsonArray())
            pars.Add(new JsonObject { ["k"] = J.Str(p["k"]) ?? "", ["v"] = J.Str(p["v"]) ?? "" });
        foreach (JsonNode c in (d.Root["cats"] as JsonArray) ?? new JsonArray())
            cats.Add(c.DeepClone());
    }
    var pcats = new JsonArray(); var munis = new JsonArray(); var infos = new JsonArray();
    foreach (JsonObject m in d.Munis)
    {
        if (!J.TryInt(m["id"], out int id) || !wanted.TryGetValue(id, out string since)) continue;
        if (string.CompareOrdinal(d.Upd(m), since) > 0)
        {
            var rec = (JsonObject)m.DeepClone();
            rec.Remove("upd"); rec.Remove("pcats");
            munis.Add(rec);
            foreach (JsonNode pc in (m["pcats"] as JsonArray) ?? new JsonArray())
            {
                var row = (JsonObject)pc.DeepClone();
                if (row["idMuni"] == null) row["idMuni"] = id;
                pcats.Add(row);
            }
        }
        foreach (JsonObject info in d.Infos)
            if (J.TryInt(info["muni"], out int im) && im == id && string.CompareOrdinal(d.Upd(info), since) > 0)
            {
                var rec = (JsonObject)info.DeepClone();
                rec.Remove("upd");
                infos.Add(rec);
            }
    }
    reply["params"] = pars; reply["cats"] = cats; reply["pcats"] = pcats; reply["munis"] = munis; reply["infos"] = infos;
    reply["lastUpd"] = DateTime.UtcNow.ToString(Stamps.Format, CultureInfo.InvariantCulture);
    Console.WriteLine($"  sync: {wanted.Count} town(s) asked, {munis.Count} town(s), {infos.Count} info(s), {pars.Count} param(s) sent");
    return J.Reply(reply);
});

// 5. Send commands (incidents, pet sightings, ...): any other POST /api/{cmd}/ with a form.
app.MapPost("/api/{cmd}", async (HttpRequest req, string cmd) =>
{
    if (!req.HasFormContentType) return J.Fail("Se esperaba un formulario (multipart/form-data)");
    IFormCollection form;
    try { form = await req.ReadFormAsync(); }
    catch (Exception ex) { return J.Fail("Formulario no válido: " + ex.Message); }
    var c = new SentCommand { Cmd = cmd, At = DateTime.Now };
    foreach (var kv in form) c.Fields[kv.Key] = kv.Value.ToString();
    foreach (IFormFile f in form.Files) c.Files.Add(new SentFile { Field = f.Name, FileName = f.FileName, Size = f.Length });
    int n = state.Add(c);
    return J.Reply(new JsonObject { ["result"] = true, ["msg"] = $"Recibido {cmd} n.º {n}: {c.Fields.Count} campo(s), {c.Files.Count} fichero(s)" });
});

// 11. Reverse geocoding (stands in for Google's geocoding service, which the app reaches through
// MISAREX_GEOCODING_HOST): the data file's nearest place within about 5 km of latlng=LAT,LNG.
app.MapGet("/maps/api/geocode/json", (HttpRequest req) =>
{
    string[] ll = ((string)req.Query["latlng"] ?? "").Split(',');
    // Only latlng is read, and a key or language parameter is ignored, whereas Google's service
    // refuses requests that lack a valid API key.
    if (ll.Length != 2 || !double.TryParse(ll[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double lat)
        || !double.TryParse(ll[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double lng))
        return J.Reply(new JsonObject { ["status"] = "INVALID_REQUEST", ["results"] = new JsonArray() });
    Data d = store.Get();
    // Unlike Google's service, which measures real distances and may return several results, this
    // picks one place: the nearest by squared difference in degrees, kept only within 0.05
    // degrees. That is about 5.5 km north–south and less east–west away from the equator.
    JsonObject place = ((d.Root["places"] as JsonArray) ?? new JsonArray()).OfType<JsonObject>()
        .Select(p => (p, dist: Math.Pow((double)p["lat"] - lat, 2) + Math.Pow((double)p["lng"] - lng, 2)))
        .Where(x => x.dist < 0.05 * 0.05).OrderBy(x => x.dist).Select(x => x.p).FirstOrDefault();
    if (place == null) return J.Reply(new JsonObject { ["status"] = "ZERO_RESULTS", ["results"] = new JsonArray() });
    JsonObject Comp(string name, string type) => new JsonObject { ["long_name"] = name, ["short_name"] = name, ["types"] = new JsonArray(type) };
    // Each component here has one type and the same long and short name. Google's components also
    // list types such as political, and their short names can differ from the long ones, as with
    // ES for Spain. Google's results also carry formatted_address and geometry, which this reply
    // lacks.
    var comps = new JsonArray(Comp(J.Str(place["num"]), "street_number"), Comp(J.Str(place["via"]), "route"),
        Comp(J.Str(d.MuniByCp((int)place["cp"])?["pob"]) ?? "", "locality"), Comp(J.Str(place["cp"]), "postal_code"), Comp("Spain", "country"));
    return J.Reply(new JsonObject { ["status"] = "OK", ["results"] = new JsonArray(new JsonObject { ["address_components"] = comps }) });
});

// What requests have left in memory (for tests and debugging).
app.MapGet("/_stub/state", () => J.Reply(state.ToJson()));

// 9. Images: a blank white PNG, sized from w / mw / mh (1x1 when none is given).
app.MapGet("/Images.ashx", (HttpRequest req) =>
{
    if (!int.TryParse(req.Query["id2"], out _) && !int.TryParse(req.Query["id3"], out _))
        return Results.NotFound("Falta id2 o id3");
    int w = Png.Size(req.Query["w"], Png.Size(req.Query["mw"], 1));
    int h = Png.Size(req.Query["mh"], w);
    return Results.Bytes(Png.Blank(w, h), "image/png");
});

// 10. Web pages listing the titles of one kind of info.
foreach (var (path, tinf, title) in new[] { ("/asociaciones", 10, "Asociaciones"), ("/comercios", 4, "Comercios"), ("/empleo", 7, "Empleo"), ("/vivienda", 6, "Vivienda") })
    app.MapGet(path, (HttpRequest req) => Results.Content(store.Get().Html(tinf, title, req.Query["muni"]), "text/html; charset=utf-8"));

// 12. One info's page (the app's share links point at it).
app.MapGet("/info", (HttpRequest req) =>
{
    JsonObject i = store.Get().Infos.FirstOrDefault(x => J.Str(x["id"]) == (string)req.Query["id"]);
    if (i == null) return Results.NotFound("No existe");
    string tit = WebUtility.HtmlEncode(J.Str(i["tit"]) ?? "");
    return Results.Content("<!DOCTYPE html>\n<html lang=\"es\"><head><meta charset=\"utf-8\"><title>" + tit + "</title></head><body>\n<h1>" + tit
        + "</h1>\n<p>" + WebUtility.HtmlEncode(J.Str(i["dt"]) ?? "") + "</p>\n</body></html>\n", "text/html; charset=utf-8");
});

app.Run();
return 0;

static void Want(Dictionary<int, string> wanted, int id, string stamp)
{
    if (!wanted.TryGetValue(id, out string old) || string.CompareOrdinal(stamp, old) < 0) wanted[id] = stamp;
}

static class Stamps
{
    public const string Format = "yyyyMMddHHmmss";
    public const string Zero = "00010101000000";

    // Digits only; 12-digit stamps get "00"; anything else that is not 14 digits is invalid (null).
    public static string Norm(string s)
    {
        if (string.IsNullOrEmpty(s)) return null;
        s = new string(s.Where(char.IsDigit).ToArray());
        if (s.Length == 12) s += "00";
        return s.Length == 14 ? s : null;
    }
}

static class J
{
    static readonly JsonSerializerOptions Opts = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    public static IResult Reply(JsonObject o) => Results.Text(o.ToJsonString(Opts), "application/json; charset=utf-8");
    public static IResult Fail(string msg) => Reply(new JsonObject { ["result"] = false, ["msg"] = msg });

    public static async Task<JsonObject> ReadBody(HttpRequest req)
    {
        try
        {
            using var reader = new StreamReader(req.Body, Encoding.UTF8);
            return JsonNode.Parse(await reader.ReadToEndAsync()) as JsonObject;
        }
        catch (Exception) { return null; }
    }

    // A JSON string as is; a number or bool as its JSON text; null when absent.
    public static string Str(JsonNode n)
    {
        if (n is JsonValue v && v.TryGetValue(out string s)) return s;
        return n?.ToJsonString();
    }

    public static bool TryInt(JsonNode n, out int i)
    {
        i = 0;
        if (n is not JsonValue v) return false;
        if (v.TryGetValue(out i)) return true;
        return v.TryGetValue(out string s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i);
    }
}

sealed class Data
{
    public JsonObject Root;
    public string FileStamp;
    public List<JsonObject> Munis, Infos;

    public Data(JsonObject root, DateTime writeUtc)
    {
        Root = root;
        FileStamp = writeUtc.ToString(Stamps.Format, CultureInfo.InvariantCulture);
        Munis = ((root["munis"] as JsonArray) ?? new JsonArray()).OfType<JsonObject>().ToList();
        Infos = ((root["infos"] as JsonArray) ?? new JsonArray()).OfType<JsonObject>().ToList();
        foreach (var g in Infos.GroupBy(i => J.Str(i["id"])).Where(g => g.Count() > 1))
            Console.Error.WriteLine("warning: info id " + g.Key + " appears " + g.Count() + " times");
    }

    // An item's stamp: its "upd", else the data file's last-write time.
    public string Upd(JsonObject item) => Stamps.Norm(item == null ? null : J.Str(item["upd"])) ?? FileStamp;

    public JsonObject MuniByCp(int cp) =>
        Munis.FirstOrDefault(m => ((m["cps"] as JsonArray) ?? new JsonArray()).Any(c => J.TryInt(c, out int x) && x == cp));

    public JsonObject MuniById(int id) => Munis.FirstOrDefault(m => J.TryInt(m["id"], out int x) && x == id);

    public JsonObject User(string email) => string.IsNullOrEmpty(email) ? null :
        ((Root["users"] as JsonArray) ?? new JsonArray()).OfType<JsonObject>()
            .FirstOrDefault(u => string.Equals(J.Str(u["email"]), email, StringComparison.OrdinalIgnoreCase));

    public string Html(int tinf, string title, string muniFilter)
    {
        var sb = new StringBuilder();
        sb.Append("<!DOCTYPE html>\n<html lang=\"es\"><head><meta charset=\"utf-8\"><title>").Append(title)
          .Append("</title></head><body>\n<h1>").Append(title).Append("</h1>\n");
        foreach (JsonObject m in Munis)
        {
            if (!J.TryInt(m["id"], out int id) || (!string.IsNullOrEmpty(muniFilter) && muniFilter != id.ToString())) continue;
            var items = Infos.Where(i => J.TryInt(i["tinf"], out int t) && t == tinf && J.TryInt(i["muni"], out int im) && im == id).ToList();
            sb.Append("<h2>").Append(WebUtility.HtmlEncode(J.Str(m["pob"]))).Append("</h2>\n<ul>\n");
            foreach (JsonObject i in items) sb.Append("<li>").Append(WebUtility.HtmlEncode(J.Str(i["tit"]) ?? "")).Append("</li>\n");
            if (items.Count == 0) sb.Append("<li>(sin anuncios)</li>\n");
            sb.Append("</ul>\n");
        }
        return sb.Append("</body></html>\n").ToString();
    }
}

// Loads the data file and loads it again whenever its last-write time changes. When a reload
// fails (e.g. the file is being written), the previous data is kept and the next request retries.
sealed class DataStore
{
    readonly string path;
    readonly object gate = new object();
    DateTime loadedWrite;
    Data current;

    public DataStore(string path) { this.path = path; }

    public Data Get()
    {
        lock (gate)
        {
            DateTime write = File.GetLastWriteTimeUtc(path);
            if (current != null && write == loadedWrite) return current;
            try
            {
                var opts = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
                var root = JsonNode.Parse(File.ReadAllText(path, Encoding.UTF8), null, opts) as JsonObject
                    ?? throw new InvalidDataException("the top level is not a JSON object");
                current = new Data(root, write);
                loadedWrite = write;
                Console.WriteLine("Loaded " + path + " (" + current.Munis.Count + " towns, " + current.Infos.Count + " infos)");
            }
            catch (Exception ex) when (current != null)
            {
                Console.Error.WriteLine("warning: cannot reload " + path + ", keeping the previous data: " + ex.Message);
            }
            return current;
        }
    }
}

sealed class SentFile { public string Field, FileName; public long Size; }

sealed class SentCommand
{
    public string Cmd;
    public DateTime At;
    public Dictionary<string, string> Fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    public List<SentFile> Files = new List<SentFile>();

    public string First(string fallback, params string[] keys)
    {
        foreach (string k in keys)
            if (Fields.TryGetValue(k, out string v) && !string.IsNullOrWhiteSpace(v)) return v;
        return fallback;
    }

    // A "municipio" field as given, else the name of the town whose id is in muni / idMuni / municipioID.
    public string Municipio(Data d)
    {
        string name = First(null, "municipio", "poblacion");
        if (name != null && !int.TryParse(name, out _)) return name;
        string idText = name ?? First(null, "muni", "idMuni", "municipioID", "MunicipioID");
        JsonObject m = int.TryParse(idText, out int id) ? d.MuniById(id) : null;
        return m != null ? J.Str(m["pob"]) : (idText ?? "");
    }
}

sealed class MemoryState
{
    readonly object gate = new object();
    readonly List<SentCommand> sent = new List<SentCommand>();
    readonly Dictionary<string, (string Plat, Dictionary<int, string> Munis)> regids = new Dictionary<string, (string, Dictionary<int, string>)>();

    public int Add(SentCommand c) { lock (gate) { sent.Add(c); return sent.Count(x => x.Cmd == c.Cmd); } }

    public List<SentCommand> SentBy(string email)
    {
        lock (gate) return sent.Where(c => c.Fields.TryGetValue("email", out string e) && string.Equals(e, email, StringComparison.OrdinalIgnoreCase)).ToList();
    }

    /// <summary>The passwords of the incidents (envio_incid) sent under this e-mail: a profile
    /// filled on the phone makes a user the server knows.</summary>
    public List<string> IncidentPasswords(string email) =>
        SentBy(email).Where(c => c.Cmd == "envio_incid" && c.Fields.ContainsKey("password")).Select(c => c.Fields["password"]).ToList();

    public void Register(string regid, string plat, Dictionary<int, string> munis) { lock (gate) regids[regid] = (plat, munis); }

    public bool HasRegid(string regid) { lock (gate) return regid != null && regids.ContainsKey(regid); }

    public JsonObject ToJson()
    {
        lock (gate)
        {
            var reg = new JsonObject();
            foreach (var kv in regids)
            {
                var m = new JsonObject();
                foreach (var t in kv.Value.Munis) m[t.Key.ToString()] = t.Value;
                reg[kv.Key] = new JsonObject { ["plat"] = kv.Value.Plat, ["munis"] = m };
            }
            var cmds = new JsonObject();
            foreach (var g in sent.GroupBy(c => c.Cmd))
            {
                var list = new JsonArray();
                foreach (SentCommand c in g)
                {
                    var fields = new JsonObject();
                    foreach (var f in c.Fields) fields[f.Key] = f.Value;
                    var files = new JsonArray();
                    foreach (SentFile f in c.Files) files.Add(new JsonObject { ["field"] = f.Field, ["name"] = f.FileName, ["size"] = f.Size });
                    list.Add(new JsonObject { ["at"] = c.At.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture), ["fields"] = fields, ["files"] = files });
                }
                cmds[g.Key] = list;
            }
            return new JsonObject { ["regids"] = reg, ["commands"] = cmds };
        }
    }
}

static class Png
{
    public static int Size(string text, int fallback) =>
        int.TryParse(text, out int n) && n > 0 ? Math.Min(n, 1024) : fallback;

    // 8-bit RGB, every pixel white, each row starting with filter byte 0.
    public static byte[] Blank(int w, int h)
    {
        int row = 1 + 3 * w;
        byte[] raw = new byte[row * h];
        for (int i = 0; i < raw.Length; i++) raw[i] = (byte)(i % row == 0 ? 0 : 255);
        byte[] z;
        using (var ms = new MemoryStream())
        {
            using (var zs = new ZLibStream(ms, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
            z = ms.ToArray();
        }
        var png = new MemoryStream();
        png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
        var ihdr = new byte[13];
        BE(ihdr, 0, (uint)w); BE(ihdr, 4, (uint)h);
        ihdr[8] = 8; ihdr[9] = 2; // bit depth 8, colour type RGB; compression, filter, interlace 0
        Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", z); Chunk(png, "IEND", new byte[0]);
        return png.ToArray();
    }

    static void Chunk(Stream s, string type, byte[] data)
    {
        var buf = new byte[12 + data.Length];
        BE(buf, 0, (uint)data.Length);
        Encoding.ASCII.GetBytes(type, 0, 4, buf, 4);
        Buffer.BlockCopy(data, 0, buf, 8, data.Length);
        BE(buf, 8 + data.Length, Crc(buf, 4, 4 + data.Length));
        s.Write(buf, 0, buf.Length);
    }

    static void BE(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

    static uint Crc(byte[] b, int start, int count)
    {
        uint c = 0xFFFFFFFF;
        for (int i = start; i < start + count; i++)
        {
            c ^= b[i];
            for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
        }
        return ~c;
    }
}
