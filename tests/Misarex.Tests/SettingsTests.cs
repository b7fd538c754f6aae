/*
 * Covers the settings screen, notification types per municipality, the battery screen, offering a
 * municipality from a GPS position and the in-app browser. Settings changes are checked twice: on
 * the phone, in its shared preferences XML, and on the server, under the phone's push token in
 * /_stub/state.
 */
using System.IO;
using System.Net.Http;
using System.Text.Json.Nodes;
using Xunit;

namespace Misarex.Tests
{
    /// <summary>
    /// Settings, the notification reliability screen, a municipality detected by GPS and the
    /// in-app browser, on the device stand-in against the server stand-in.
    /// </summary>
    [Collection("server")]
    public class SettingsTests
    {
        private readonly ServerFixture server;

        public SettingsTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>The notice types the server holds for a push token and a municipality.</summary>
        private string RegisteredConfig(string token, int muni)
        {
            // Reads the server state and returns the '#'-joined notice types stored for this token
            // and municipality. It returns null while the server does not know the token or holds
            // nothing for that municipality.
            using (var http = new HttpClient())
                return (string)JsonNode.Parse(http.GetStringAsync(server.Url + "/_stub/state").Result)["regids"][token]?["munis"][muni.ToString()];
        }

        [Fact]
        public void ChangingTheSettingsSavesThemAndSendsAMunicipalitysNoticeTypesToTheServer()
        {
            string phone = StartPathTests.PhoneAtHome();
            // The null at the end of the commands runs the check after the device has done every
            // setting change and before its input is closed. The server is polled for up to 10 s
            // for exactly "-1#-2#-3#-5#-8" under municipality 1.
            string output = StartPathTests.Run(phone, () =>
            {
                string token = File.ReadAllText(Path.Combine(phone, "firebase_token")).Trim();
                Assert.True(TestData.WaitFor(() => RegisteredConfig(token, 1) == "-1#-2#-3#-5#-8", 10000));
            },
                "tap btnConfig", "tap Tipo de aviso", "dialog Sólo notificación", "tap Valdemarín de Arriba Soria", "dialog Mascotas localizadas", "back",
                "tap Valdemarín de Arriba Soria", "dialog Noticias", "dialog OK", null);
            // The preference summary shows the chosen notice type.
            Assert.Contains("title TextView \"Tipo de aviso\"\n    summary TextView \"Sólo notificación\"", StartPathTests.LastScreen(output));
            string prefs = File.ReadAllText(Path.Combine(phone, "shared_prefs", "es.misarex_preferences.xml"));
            // The same '#'-joined string the server received is kept in the phone's preferences
            // under pref_notif_1.
            Assert.Contains("<string name=\"pref_notif_1\">-1#-2#-3#-5#-8</string>", prefs);
        }

        [Fact]
        public void TheBatteryScreenShowsTheRestrictionAndOpensTheSystemSetting()
        {
            // Starts from a new phone, so the terms are accepted first, before settings and the
            // "Si no recibe avisos" entry can be reached.
            string output = StartPathTests.Run(StartPathTests.NewPhone(), "tap chkTos", "tap chkLopd", "tap btnSave", "tap btnConfig", "tap Si no recibe avisos", "tap cmdPermisos");
            string screen = StartPathTests.LastScreen(output);
            Assert.Contains("INTENT: android.settings.IGNORE_BATTERY_OPTIMIZATION_SETTINGS", screen);
            // The battery label is expected right under the screen header, and the button opens
            // the battery optimization settings through an intent.
            Assert.Contains("== NotificacionesScreen ==\ntxtBateria TextView \"Uso de batería restringido\"", screen);
        }

        [Fact]
        public void WithAvisarPorGpsAPositionInAMunicipalityOnlyTheServerHoldsIsOfferedAndAdded()
        {
            string phone = StartPathTests.PhoneAtHome();
            // The first position comes before Avisar por GPS is on, and the second is in the
            // municipality already held. Only the third point, written as 41.6000 -2.3000, should
            // bring up an offer. Starting NuevoMunicipio again for the same town then tests adding
            // a duplicate.
            string output = StartPathTests.Run(phone, "gps 41.6 -2.3", "tap btnConfig", "tap Avisar por GPS", "gps 41.7640 -2.4650", "back",
                "gps 41.6000 -2.3000", "tap btnOk", "start NuevoMunicipio cpostal=42100 poblacion=Fuentesoria provincia=Soria", "tap btnOk");
            // Gives the last screen printed before the first occurrence of a command. "> gps
            // 41.6000" cannot match the earlier "> gps 41.6 -2.3" because the text differs right
            // after 41.6.
            string Before(string command) => StartPathTests.LastScreen(output.Substring(0, output.IndexOf(command)));
            // the setting off, then a held municipality: nothing is offered
            Assert.StartsWith("> gps 41.6 -2.3\n== InicioScreen ==", Before("> tap btnConfig"));
            // With the setting on, a position inside the held town still leaves the home screen as
            // it was.
            Assert.StartsWith("> back\n== InicioScreen ==", Before("> gps 41.6000"));
            Assert.Contains("== NuevoMunicipio ==\ntxtTitle TextView \"Fuentesoria del Río Soria\"", Before("> tap btnOk"));
            // The screen before the second NuevoMunicipio is home after the first btnOk, which
            // shows that the town was added and selected.
            Assert.Contains("txtMunicipio TextView \"Fuentesoria del Río Soria\"", Before("> start NuevoMunicipio"));
            // a town already held is not added again, and the phone says so
            Assert.Contains("Ese municipio ya está en su lista", StartPathTests.LastScreen(output));
            // the push token is registered again, for both towns
            string token = File.ReadAllText(Path.Combine(phone, "firebase_token")).Trim();
            // Adding a town makes the phone register its token again, and the server must end up
            // with entries for both municipalities 1 and 2.
            Assert.True(TestData.WaitFor(() => RegisteredConfig(token, 1) != null && RegisteredConfig(token, 2) != null, 10000));
        }

        [Fact]
        public void TheBrowserLoadsTheUrlItIsGiven()
        {
            // The browser screen is started directly with a url extra, which needs no terms or
            // municipality.
            string output = StartPathTests.Run(StartPathTests.NewPhone(), "start MyBrowserScreen url=" + server.Url + "/vivienda?muni=1");
            // The web view must report the page as loaded and show its title.
            Assert.Contains("webView WebView " + server.Url + "/vivienda?muni=1 (loaded) \"Vivienda\"", StartPathTests.LastScreen(output));
        }
    }
}
