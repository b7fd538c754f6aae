/*
 * Exercises lost-pet notices and reports, and incident reports, registration and password
 * recovery. Each test runs on its own copy of a phone already set up at home. After driving the
 * app, the tests read what reached the server from its /_stub/state JSON: the registered push
 * tokens and the commands it received. Test parallelization is turned off for the whole assembly,
 * so the last entry for a command is the one the current test sent.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using Xunit;

namespace Misarex.Tests
{
    /// <summary>
    /// Lost pets (home category 8) and incident reports (11), on the device against the server
    /// stand-in. Each test starts from a copy of one phone at home with Valdemarín de Arriba, whose
    /// incidents profile (vecino@correo.example) came with the server's parameters.
    /// </summary>
    [Collection("server")]
    public class PetsAndIncidentsTests
    {
        /// <summary>
        /// The phone at home is built once, on first use, by a full app run, and every test then
        /// copies it instead of repeating the terms and postcode steps.
        /// </summary>
        private static readonly Lazy<string> atHome = new Lazy<string>(StartPathTests.PhoneAtHome);
        /// <summary>
        /// The first command of several runs. It sets the device position so that geolocating in
        /// the app has a place to resolve.
        /// </summary>
        private const string Here = "gps 41.7640 -2.4650";
        private readonly ServerFixture server;

        public PetsAndIncidentsTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>A phone like the one at home, with a push token of its own.</summary>
        private static string Phone()
        {
            string phone = StartPathTests.NewPhone();
            // Every file under the template phone is copied, keeping its relative path, except
            // firebase_token. Leaving that file out is what gives each copy a push token of its
            // own.
            foreach (string file in Directory.GetFiles(atHome.Value, "*", SearchOption.AllDirectories).Where(f => Path.GetFileName(f) != "firebase_token"))
            {
                string to = Path.Combine(phone, Path.GetRelativePath(atHome.Value, file));
                // File.Copy does not create missing folders, so each target's folder, such as
                // shared_prefs, is created first.
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(file, to);
            }
            return phone;
        }

        private JsonNode State()
        {
            // A fresh client per call reads the server's whole state as JSON. Blocking on .Result
            // keeps the test synchronous.
            using (var http = new HttpClient())
                return JsonNode.Parse(http.GetStringAsync(server.Url + "/_stub/state").Result);
        }

        private JsonNode LastSent(string cmd)
        {
            // Takes the most recent request recorded under the command name, for example
            // envio_mascota, from the array of everything that command received.
            return State()["commands"][cmd].AsArray().Last();
        }

        [Fact]
        public void AnsweringYesToPetNoticesAddsThemToThePreferenceAndRegistersAgain()
        {
            string phone = Phone();
            // Answering Sí to the pet notices dialog triggers a registration on the app's own
            // threads. The wait 1000 gives it time before the device is closed.
            string output = StartPathTests.Run(phone, "tap Mascotas", "dialog Sí", "wait 1000");
            Assert.Contains("-- dialog: Avisos de Mascotas --", StartPathTests.After(output, "tap Mascotas"));
            string token = File.ReadAllText(Path.Combine(phone, "firebase_token")).Trim();
            // Polls the server until this token's entry for municipality 1, split on '#', contains
            // "-9". A token or municipality not yet known yields an empty string, which counts as
            // not yet.
            Assert.True(TestData.WaitFor(() => ((string)State()["regids"][token]?["munis"]?["1"] ?? "").Split('#').Contains("-9")));
            // answered once: the next visit does not ask
            Assert.DoesNotContain("Avisos de Mascotas", StartPathTests.LastScreen(StartPathTests.Run(phone, "tap Mascotas")));
        }

        [Fact]
        public void APetReportWithPhotoAndPlaceReachesTheServer()
        {
            // Declines the notices dialog, adds a photo and a comment, and geolocates from the
            // position set by Here before sending. The address comes from the geocoding host,
            // which ServerFixture also points at the server.
            string output = StartPathTests.Run(Phone(), Here, "tap Mascotas", "dialog No", "tap imgBotCamara",
                "type txtComentarios Perro marrón sin collar", "tap cmdGeoloc", "tap IncidenciaGeolocbtnNext", "tap cmdEnviar");
            Assert.Contains("lblLocalizacion TextView \"Calle Mayor, 3, 42001\"", StartPathTests.After(output, "tap IncidenciaGeolocbtnNext"));
            Assert.Contains("-- dialog: Mascota enviada --", StartPathTests.LastScreen(output));
            JsonNode sent = LastSent("envio_mascota");
            Assert.Equal("Perro marrón sin collar", (string)sent["fields"]["descripcion"]);
            Assert.Equal("Calle Mayor, 3, 42001", (string)sent["fields"]["direccion"]);
            // The device was given 41.7640, and the server receives it as "41.764", without the
            // trailing zero.
            Assert.Equal("41.764", (string)sent["fields"]["lat"]);
            Assert.Equal("1", (string)sent["fields"]["muni"]);
            // The photo has to arrive as a non-empty file, not merely be referenced.
            Assert.True((long)sent["files"][0]["size"] > 0);
        }

        [Fact]
        public void ThePetsListShowsTheMunicipalityPetsAndATapShowsOne()
        {
            string output = StartPathTests.Run(Phone(), "tap Mascotas", "dialog No", "tap butLista", "item grid_view 1");
            string list = StartPathTests.After(output, "tap butLista");
            // The first image right after the grid header must be id2=10802 and another must be
            // 10801, while 20801 must not appear. This pins both the order and that only this
            // municipality's pets are listed.
            Assert.Contains("grid_view RecyclerView\n  ivMainMascota ImageView " + server.Url + "/Images.ashx?id2=10802&", list);
            Assert.Contains("ivMainMascota ImageView " + server.Url + "/Images.ashx?id2=10801&", list);
            Assert.DoesNotContain("id2=20801", list);
            Assert.Contains("-- dialog: Perro perdido: Toby --", StartPathTests.LastScreen(output));
        }

        [Fact]
        public void AnIncidentWithPhotoTypeCommentAndPlacePickedOnTheMapReachesTheServerAndIsListedWithItsState()
        {
            // The place is picked by a map tap at 41.6 -2.3, which overrides the GPS position from
            // Here. So the sent address and latitude must match the map point, not the phone's
            // position.
            string output = StartPathTests.Run(Phone(), Here, "tap Incidencias", "tap IncidencmakePhotoId", "dialog Tomar Foto con Cámara",
                "tap TipoIncidencia", "dialog Calles y aceras", "type txtComentarios Baldosa suelta", "tap cmdGeoloc", "map 41.6 -2.3", "tap IncidenciaGeolocbtnNext",
                "tap cmdEnviar", "dialog Aceptar", "tap IncidentBtnListado");
            Assert.Contains("IncidenciaGeolocMapFragment map marker 41.6 -2.3", StartPathTests.After(output, "map 41.6 -2.3"));
            JsonNode sent = LastSent("envio_incid");
            // No registration step is run, so the email comes from the profile the template phone
            // already holds.
            Assert.Equal("vecino@correo.example", (string)sent["fields"]["email"]);
            Assert.Equal("Calles y aceras", (string)sent["fields"]["tipo"]);
            Assert.Equal("Baldosa suelta", (string)sent["fields"]["comentario"]);
            Assert.Equal("Plaza de la Fuente, 1, 42100", (string)sent["fields"]["direccion"]);
            Assert.Equal("41.6", (string)sent["fields"]["lat"]);
            Assert.True((long)sent["files"][0]["size"] > 0);
            string list = StartPathTests.LastScreen(output);
            Assert.Contains("== IncidenciasListado ==", list);
            // The incident just sent is listed with the municipality and type as its title and
            // PENDIENTE as its state. Another incident from the server's data shows EN CURSO.
            Assert.Contains("incidenciaTitulo TextView \"Valdemarín de Arriba Calles y aceras\"\n      incidenciaEstado TextView \"PENDIENTE\"", list);
            Assert.Contains("incidenciaEstado TextView \"EN CURSO\"", list);
        }

        [Fact]
        public void RegisteringRefusesABadEmailAndSavesTheProfileWithAGoodOne()
        {
            // A malformed email is saved once and refused. The error dialog is closed, the email
            // is corrected and saved again, and the profile is reopened to read what was kept.
            string output = StartPathTests.Run(Phone(), "tap Incidencias", "tap IncidentBtnRegistro", "type txtEmail vecina.correo.example",
                "tap chkTos", "tap chkLopd", "tap cmdGuardar", "dialog Aceptar", "type txtEmail vecina@correo.example", "tap cmdGuardar", "tap IncidentBtnRegistro");
            // After matches the first cmdGuardar, the one with the bad address.
            Assert.Contains("El correo electrónico no es válido", StartPathTests.After(output, "tap cmdGuardar"));
            Assert.Contains("TOAST: Perfil guardado", output);
            Assert.Contains("txtEmail EditText \"vecina@correo.example\"", StartPathTests.LastScreen(output));
        }

        [Fact]
        public void AUserRegisteredOnThePhoneSeesTheIncidentTheySentAndRecoversTheirPassword()
        {
            // A new profile with a password is saved, and an incident is sent under it. The list
            // is opened, the run goes back, and a password reminder is requested for the new
            // address.
            string output = StartPathTests.Run(Phone(), Here, "tap Incidencias", "tap IncidentBtnRegistro", "type txtNombre Lucía",
                "type txtEmail lucia@correo.example", "type txtPassword abcd", "tap chkTos", "tap chkLopd", "tap cmdGuardar",
                "tap IncidencmakePhotoId", "dialog Tomar Foto con Cámara", "tap TipoIncidencia", "dialog Alumbrado público", "tap cmdGeoloc",
                "tap IncidenciaGeolocbtnNext", "tap cmdEnviar", "dialog Aceptar", "tap IncidentBtnListado", "back",
                "tap IncidentBtnRegistro", "tap cmdRecuperarPass");
            // The password typed into the profile travels with the incident itself.
            Assert.Equal("abcd", (string)LastSent("envio_incid")["fields"]["password"]);
            string list = StartPathTests.After(output, "tap IncidentBtnListado");
            // Only this user's incident is listed, not the ones from the template profile.
            Assert.Contains("lista ListView (1 rows)", list);
            Assert.Contains("incidenciaTitulo TextView \"Valdemarín de Arriba Alumbrado", list);
            Assert.Contains("Se ha enviado la contraseña a lucia@correo.example", StartPathTests.LastScreen(output));
        }

        [Fact]
        public void PasswordRecoveryAnswersForAKnownEmailAndRefusesAnUnknownOne()
        {
            // The first recovery uses the email already in the profile. After its dialog is
            // closed, an unknown address is typed and recovery is asked again.
            string output = StartPathTests.Run(Phone(), "tap Incidencias", "tap IncidentBtnRegistro", "tap cmdRecuperarPass", "dialog Aceptar",
                "type txtEmail nadie@correo.example", "tap cmdRecuperarPass");
            // After picks the first cmdRecuperarPass, so this checks the answer for the known
            // address. The last screen holds the refusal for the unknown one.
            Assert.Contains("Se ha enviado la contraseña a vecino@correo.example", StartPathTests.After(output, "tap cmdRecuperarPass"));
            Assert.Contains("El correo nadie@correo.example no está registrado", StartPathTests.LastScreen(output));
        }
    }
}
