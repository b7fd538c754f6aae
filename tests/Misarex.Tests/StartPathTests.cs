/*
 * Runs the app as its own process against the server, one app start per Run call, on a phone data
 * folder that persists between calls. Run sends text commands to the device process and collects
 * what it prints. Each command is echoed as "> command" before its output, which is what
 * LastScreen and After split on. The other test classes reuse Run, After, LastScreen, NewPhone and
 * PhoneAtHome. The tests here cover accepting the terms, adding and switching municipalities, pull
 * to refresh, push token registration and starting with the server unreachable.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using Xunit;

namespace Misarex.Tests
{
    /// <summary>
    /// The start path as a person uses it: the app on the device stand-in, against the server
    /// stand-in. Each run is a start of the app on the same phone (data folder).
    /// </summary>
    [Collection("server")]
    public class StartPathTests
    {
        private readonly ServerFixture server;

        public StartPathTests(ServerFixture server)
        {
            this.server = server;
        }

        internal static string Run(string dataFolder, params string[] commands)
        {
            // A run without a midway step. A null in the commands would then call a null delegate.
            return Run(dataFolder, null, commands);
        }

        /// <summary>
        /// Starts the app on the phone and types the commands; at a null command, once the device
        /// has done the ones before it, runs midway.
        /// </summary>
        internal static string Run(string dataFolder, Action midway, params string[] commands)
        {
            // Takes the configuration from the test assembly's folder, as ServerFixture does, so
            // the device and app builds match the tests.
            string configuration = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
            // Joins the repository root, the given project path and bin/<configuration>/net10.0.
            // For example, Bin("stubs", "Device") gives <root>/stubs/Device/bin/Debug/net10.0.
            string Bin(params string[] path) => Path.Combine(new[] { ServerFixture.RepoRoot }.Concat(path).Concat(new[] { "bin", configuration, "net10.0" }).ToArray());
            var psi = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            foreach (string arg in new[] { Path.Combine(Bin("stubs", "Device"), "Device.dll"), "--app", Path.Combine(Bin("MisarexDroid"), "MisarexDroid.dll"), "--data", dataFolder })
                psi.ArgumentList.Add(arg);
            var output = new StringBuilder();
            using (Process device = Process.Start(psi))
            {
                // Output arrives on a pool thread, so every read and append locks the builder.
                // Each line is given back its newline.
                device.OutputDataReceived += (s, e) => { lock (output) output.Append(e.Data).Append('\n'); };
                device.BeginOutputReadLine();
                // Standard error is drained in the background, so the device cannot block writing
                // to it while the test waits on standard output.
                var error = device.StandardError.ReadToEndAsync();
                string Text() { lock (output) return output.ToString(); }
                // Counts "> screen\n" echoes by how much the text shrinks when they are removed.
                // Two echoes remove 18 characters, and 18 / 9 gives 2.
                int Count(string text) => (text.Length - text.Replace("> screen\n", "").Length) / "> screen\n".Length;
                // the splash stays at least 3 s while it syncs: look until it has closed
                for (int i = 0; LastScreen(Text()).Contains("== SplashScreen ==") || i == 0; i++)
                {
                    Assert.True(i < 60, "the splash never closed");
                    int asked = Count(Text());
                    device.StandardInput.WriteLine("wait 500");
                    device.StandardInput.WriteLine("screen");
                    device.StandardInput.Flush();
                    Assert.True(TestData.WaitFor(() => Count(Text()) > asked && Text().Substring(Text().LastIndexOf("> screen\n")).Contains("\n== "), 60000));
                }
                foreach (string command in commands)
                {
                    // Ordinary commands are only written. The device reads them in order, so there
                    // is no need to wait for each one.
                    if (command != null)
                    {
                        device.StandardInput.WriteLine(command);
                        continue;
                    }
                    // At a null, a wait 1 marker is flushed, and the test waits until its echo
                    // appears, which means the device has handled every command before it. Only
                    // then does midway run. The check looks for any "> wait 1", so it fits one
                    // null per run.
                    device.StandardInput.WriteLine("wait 1");
                    device.StandardInput.Flush();
                    Assert.True(TestData.WaitFor(() => { lock (output) return output.ToString().Contains("> wait 1"); }, 60000));
                    midway();
                }
                // Closing input ends the session. Waiting for exit makes the output complete
                // before it is checked for CRASH on both streams.
                device.StandardInput.Close();
                device.WaitForExit();
                Assert.DoesNotContain("CRASH", output + error.Result);
                return output.ToString();
            }
        }

        /// <summary>The screen printed after the last command.</summary>
        internal static string LastScreen(string output)
        {
            // Starts just after the last newline that precedes a "> " echo, so the result begins
            // with that echo. Without any echo, LastIndexOf gives -1, and the whole output is
            // returned.
            return output.Substring(output.LastIndexOf("\n> ") + 1);
        }

        /// <summary>What the device printed for the first command that starts so, up to the next command.</summary>
        internal static string After(string output, string command)
        {
            // Matches the first echo that begins with the given text, so "tap cmdGuardar" finds
            // the first of two saves. IndexOf returns -1 when there is no match, which turns into
            // 0 and fails the assertion.
            int at = output.IndexOf("\n> " + command) + 1;
            Assert.True(at > 0, "no command " + command);
            // The search starts two characters in, skipping this command's own "> ". The piece
            // returned keeps the newline before the next echo, or runs to the end of the output.
            int next = output.IndexOf("\n> ", at + 2);
            return next < 0 ? output.Substring(at) : output.Substring(at, next + 1 - at);
        }

        internal static string NewPhone()
        {
            // Only a unique path under the temporary home is made. No folder is created here; the
            // device is given the path.
            return Path.Combine(TestData.Home, "phone-" + Guid.NewGuid().ToString("N"));
        }

        /// <summary>A phone past the terms, at home with Valdemarín de Arriba (municipality 1).</summary>
        internal static string PhoneAtHome()
        {
            string phone = NewPhone();
            // Accepts both terms checkboxes, saves, adds municipality 1 by postcode 42001 and
            // confirms the dialog, all in a single app start.
            Run(phone, "tap chkTos", "tap chkLopd", "tap btnSave", "tap btnMunicipio", "dialog Añadir municipio", "type buscar_muni_code 42001", "tap buscar_postal_submit", "dialog Aceptar");
            return phone;
        }

        [Fact]
        public void FirstStartShowsTheTermsAndAcceptingThemOpensHome()
        {
            string phone = NewPhone();
            // Only one of the two boxes is ticked, so saving raises the "Aceptar los Términos"
            // dialog and the terms screen stays.
            string output = Run(phone, "screen", "tap chkTos", "tap btnSave");
            Assert.StartsWith("> screen\n== LopdScreen ==", LastScreen(output.Substring(0, output.IndexOf("> tap chkTos"))));
            Assert.Contains("-- dialog: Aceptar los Términos --", LastScreen(output));
            Assert.Contains("== LopdScreen ==", LastScreen(output));
            // The app's database file is written into the phone folder even though the terms were
            // not accepted.
            Assert.True(File.Exists(Path.Combine(phone, "MisarexDB.db3")));

            // A second start on the same phone first closes the pending dialog, then ticks both
            // boxes and saves.
            output = Run(phone, "dialog Aceptar", "tap chkTos", "tap chkLopd", "tap btnSave");
            Assert.Contains("== InicioScreen ==", LastScreen(output));
            Assert.Contains("txtMunicipio TextView \"Su Municipio\"", LastScreen(output));
            // the next start goes straight home
            Assert.Contains("== InicioScreen ==", LastScreen(Run(phone, "screen")));
        }

        [Fact]
        public void AddingMunicipalitiesByPostcodeAndSwitchingBetweenThem()
        {
            string phone = NewPhone();
            Run(phone, "tap chkTos", "tap chkLopd", "tap btnSave");

            // A postcode with a letter is refused with a message, and nothing is loaded.
            string output = Run(phone, "tap btnMunicipio", "dialog Añadir municipio", "type buscar_muni_code 42x", "tap buscar_postal_submit");
            Assert.Contains("El código postal no es correcto", LastScreen(output));
            output = Run(phone, "tap btnMunicipio", "dialog Añadir municipio", "type buscar_muni_code 42002", "tap buscar_postal_submit");
            Assert.Contains("Se ha cargado el municipio Valdemarín de Arriba", LastScreen(output));
            string home = LastScreen(Run(phone, "screen"));
            Assert.Contains("txtMunicipio TextView \"Valdemarín de Arriba Soria\"", home);
            // The unread counter is read from the line right under the Noticias title.
            Assert.Contains("tvItemTitulo TextView \"Noticias\"\n      tvUnreadCount TextView \"2\"", home);
            Assert.Contains("\"Incidencias\"", home);

            output = Run(phone, "tap btnMunicipio", "dialog Añadir municipio", "type buscar_muni_code 42003", "tap buscar_postal_submit");
            // 42003 is answered with the already-in-your-list message.
            Assert.Contains("ya está en su lista", LastScreen(output));

            output = Run(phone, "tap btnMunicipio", "dialog Añadir municipio", "type buscar_muni_code 42100", "tap buscar_postal_submit", "dialog Aceptar");
            home = LastScreen(output);
            Assert.Contains("txtMunicipio TextView \"Fuentesoria del Río Soria\"", home);
            // The home grid follows the selected town: Fuentesoria del Río has no Vivienda or
            // Rutas entry.
            Assert.DoesNotContain("\"Vivienda\"", home);
            Assert.DoesNotContain("\"Rutas\"", home);

            // Picking the first town from the btnMunicipio dialog switches back, and a later start
            // keeps that choice.
            output = Run(phone, "tap btnMunicipio", "dialog Valdemarín de Arriba Soria");
            Assert.Contains("\"Rutas\"", LastScreen(output));
            Assert.Contains("txtMunicipio TextView \"Valdemarín de Arriba Soria\"", LastScreen(Run(phone, "screen")));
        }

        [Fact]
        public void ADetectedMunicipalityIsAddedAndPullToRefreshBringsWhatTheServerGained()
        {
            string phone = NewPhone();
            // The midway step appends a pet notice (category 8) for municipality 2 to the server's
            // data file while the app is running. Its upd stamp is one minute ahead in UTC, in
            // yyyyMMddHHmmss form. The swipe that follows must bring it in.
            string output = Run(phone, () =>
            {
                JsonNode data = JsonNode.Parse(File.ReadAllText(server.DataFile));
                data["infos"].AsArray().Add(new JsonObject { ["id"] = 20899, ["tinf"] = 8, ["muni"] = 2, ["cat"] = 8, ["upd"] = DateTime.UtcNow.AddMinutes(1).ToString("yyyyMMddHHmmss"), ["fec"] = "2026-12-12T10:00:00", ["tit"] = "Gato perdido" });
                File.WriteAllText(server.DataFile, data.ToJsonString());
            },
                "tap chkTos", "tap chkLopd", "tap btnSave", "start NuevoMunicipio cpostal=42100 poblacion=Fuentesoria provincia=Soria", "tap btnOk",
                "screen", null, "swipe swipeRefreshLayout");
            // The screen before the wait 1 marker is what the explicit screen command printed,
            // before the data changed.
            string before = LastScreen(output.Substring(0, output.IndexOf("> wait 1")));
            Assert.Contains("txtMunicipio TextView \"Fuentesoria del Río Soria\"", before);
            Assert.Contains("\"Mascotas\"\n      tvUnreadCount TextView \"1\"", before);
            // After the swipe, the Mascotas counter rises from 1 to 2.
            Assert.Contains("\"Mascotas\"\n      tvUnreadCount TextView \"2\"", LastScreen(output));
        }

        [Fact]
        public void ANewPushTokenIsRegisteredWithTheServer()
        {
            string output = Run(NewPhone(), "token");
            // Takes the last "TOKEN: " line and drops those seven characters.
            string token = output.Split('\n').Last(x => x.StartsWith("TOKEN: ")).Substring(7).Trim();
            // Asks the server from the test process itself, for municipality 1, whether the token
            // is registered.
            Assert.Equal("Registered", Misarex.SAL.QueryServer.ChkRegidOnServer(token, 1).Result);
        }

        [Fact]
        public void WithTheServerDownTheAppStillReachesHome()
        {
            string phone = NewPhone();
            Run(phone, "tap chkTos", "tap chkLopd", "tap btnSave");
            // Points new app runs away from the server. The finally block puts the address back,
            // because every later test in the collection shares this environment variable.
            Environment.SetEnvironmentVariable("MISAREX_HOST", "http://127.0.0.1:1");
            try
            {
                Assert.Contains("== InicioScreen ==", LastScreen(Run(phone, "screen")));
            }
            finally
            {
                Environment.SetEnvironmentVariable("MISAREX_HOST", server.Url);
            }
        }
    }
}
