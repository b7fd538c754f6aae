/*
 * Drives the core's update paths as the app calls them. One path loads the seed XML from the
 * Android assets through UpdateFromFile. The other syncs through RefreshDataFromServer against the
 * server that ServerFixture runs, and tests edit that server's JSON data file between syncs. Both
 * paths report through the static UpdateFinished event, and the sync also through a callback. The
 * helpers subscribe, run and unsubscribe around each call so that handlers do not pile up.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Misarex.BL;
using Misarex.BL.Managers;
using Misarex.DL;
using Misarex.SAL;
using Xunit;

namespace Misarex.Tests
{
    /// <summary>
    /// The seed file and the sync with the server stand-in, through the core as the app calls it.
    /// </summary>
    [Collection("server")]
    public class DataUpdateTests
    {
        /// <summary>
        /// Gives the server's Url and the DataFile it serves from; tests rewrite that file to
        /// change what the next sync receives.
        /// </summary>
        private readonly ServerFixture server;

        public DataUpdateTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// Resets lastUpdParams and then loads the shipped seed. It returns the UpdateFinished args
        /// read right after UpdateFromFile returns, so the event has to be raised before that call
        /// returns, or the result is null.
        /// </summary>
        private static UpdateFinishedEventArgs LoadSeed()
        {
            // as the splash does, so that the next sync brings the server's categories again
            ParametrosManager.UpdateParametro("lastUpdParams", "00010101000000");
            UpdateFinishedEventArgs raised = null;
            EventHandler handler = (s, e) => raised = (UpdateFinishedEventArgs)e;
            UpdateManager.UpdateFinished += handler;
            UpdateManager.UpdateFromFile(File.ReadAllText(Path.Combine(ServerFixture.RepoRoot, "MisarexDroid", "Assets", "SeedData.xml")));
            UpdateManager.UpdateFinished -= handler;
            return raised;
        }

        /// <summary>Runs a refresh and returns what its callback and its event received.</summary>
        private static (UpdateFinishedEventArgs callback, UpdateFinishedEventArgs raised) Refresh(int cpostal, string source)
        {
            var called = new TaskCompletionSource<UpdateFinishedEventArgs>();
            UpdateFinishedEventArgs raised = null;
            // The handler keeps only events whose UpdateSource matches, so an event carrying
            // another source label is ignored.
            EventHandler handler = (s, e) => { if (((UpdateFinishedEventArgs)e).UpdateSource == source) raised = (UpdateFinishedEventArgs)e; };
            UpdateManager.UpdateFinished += handler;
            // The callback is awaited for up to 30 seconds, and the event is then polled
            // separately, so the event may arrive after the callback.
            UpdateManager.RefreshDataFromServer(cpostal, 10000, true, source, arg => called.SetResult(arg));
            Assert.True(called.Task.Wait(30000), "the refresh never called back");
            Assert.True(TestData.WaitFor(() => raised != null));
            UpdateManager.UpdateFinished -= handler;
            return (called.Task.Result, raised);
        }

        /// <summary>
        /// Formats a time as the 14-digit yyyyMMddHHmmss stamp used in the server data's upd
        /// fields.
        /// </summary>
        private static string Stamp(DateTime utc)
        {
            return utc.ToString("yyyyMMddHHmmss");
        }

        [Fact]
        public void TheShippedSeedLoadsAndLoadsAgain()
        {
            // The seed must load successfully twice in a row, so applying it over its own data
            // must not fail.
            for (int i = 0; i < 2; i++)
            {
                UpdateFinishedEventArgs args = LoadSeed();
                Assert.Equal((UpdateType.Initialization, true), (args.UpdateType, args.Success));
            }
            Assert.True(UpdateManager.HasDataAlready);
            Categoria asociaciones = CategoriasManager.GetCategoria("es", 303);
            // Category 303 hangs under 3 with TipoInfo 3. Parent 3 has 13 children, and parent 9
            // has exactly 901 and 902, in that order.
            Assert.Equal((3, (sbyte)3), (asociaciones.CatPadreID2, asociaciones.TipoInfo));
            Assert.Equal(13, CategoriasManager.GetListaCategoriasPorCategoriaPadre("es", 3).Count);
            Assert.Equal(new[] { 901, 902 }, CategoriasManager.GetListaCategoriasPorCategoriaPadre("es", 9).Select(x => x.ID2));
        }

        [Fact]
        public void BadSeedXmlStillRaisesTheEvent()
        {
            UpdateFinishedEventArgs raised = null;
            EventHandler handler = (s, e) => raised = (UpdateFinishedEventArgs)e;
            UpdateManager.UpdateFinished += handler;
            // Truncated XML must still end in an Initialization event, with Success false.
            UpdateManager.UpdateFromFile("<SeedData><cat");
            UpdateManager.UpdateFinished -= handler;
            Assert.Equal((UpdateType.Initialization, false), (raised.UpdateType, raised.Success));
        }

        [Fact]
        public void SyncAddsAMunicipalityByPostcodeThenBringsOnlyWhatChanged()
        {
            LoadSeed();
            var first = Refresh(42001, "Prueba");
            Assert.True(first.callback.Success);
            // The sync by 42001 raises a FullData event carrying that postcode and ShowMensaje
            // true. The lookup by 42003 shows that all three of the town's postcodes were stored,
            // not only the one asked for.
            Assert.Equal((UpdateType.FullData, 42001, true), (first.raised.UpdateType, first.raised.CPostal, first.raised.ShowMensaje));
            Municipio muni = MunicipiosManager.GetMunicipioPorCodigoPostal(42003, true);
            Assert.Equal(1, muni.ID);
            Assert.Equal(new[] { 42001, 42002, 42003 }, muni.CodigosPostales.Select(x => x.CPostal).OrderBy(x => x));
            Assert.Equal("Hostelería", CategoriasManager.GetCategoria("es", 402).Nombre);
            Assert.Equal(2, InfoManager.GetInfoNoticiasPorMuni(1).Count);
            // Both news items arrive unread, so category 5 of municipality 1 starts with 2 items
            // and 2 unread.
            MuniCat noticias = MisarexDatabase.GetMuniCat(1, 5);
            Assert.Equal((2, 2, "Noticias"), (noticias.InfoCount, noticias.UnreadCount, noticias.Nombre));
            Assert.NotEqual("00010101000000", ParametrosManager.GetParametro_LastUpdated(1));

            // on the device: one news item read, another edited; on the server: one changed, one new
            Info leida = InfoManager.GetInfo(10501);
            leida.Leido = true;
            InfoManager.UpdateInfo(leida, false);
            Info local = InfoManager.GetInfo(10502);
            local.Titulo = "local";
            InfoManager.UpdateInfo(local, false);
            // One minute past now makes the edited server rows newer than the stamp the first sync
            // stored.
            string later = Stamp(DateTime.UtcNow.AddMinutes(1));
            JsonNode data = JsonNode.Parse(File.ReadAllText(server.DataFile));
            JsonArray infos = data["infos"].AsArray();
            JsonNode changed = infos.First(x => (int)x["id"] == 10501);
            changed["tit"] = "Parque infantil abierto";
            changed["upd"] = later;
            infos.Add(new JsonObject { ["id"] = 10503, ["tinf"] = 5, ["muni"] = 1, ["cat"] = 5, ["upd"] = later, ["fec"] = "2026-12-12T10:00:00", ["tit"] = "Corte de agua" });
            data["cats"].AsArray().First(x => (int)x["id"] == 402)["nom"] = "Bares";
            data["params"]["upd"] = later;
            File.WriteAllText(server.DataFile, data.ToJsonString());

            // Postcode 0 refreshes the stored municipality. Info 10503 is added, and 10501 takes
            // the server's title but keeps the Leido set on the device. 10502 keeps its local
            // title because its server copy was not touched, and category 402 is renamed. The
            // counters become 3 items, of which 2 are unread, since 10501 is read.
            var second = Refresh(0, "Prueba2");
            Assert.True(second.callback.Success);
            Assert.Equal("Corte de agua", InfoManager.GetInfo(10503).Titulo);
            Info updated = InfoManager.GetInfo(10501);
            Assert.Equal(("Parque infantil abierto", true), (updated.Titulo, updated.Leido));
            Assert.Equal("local", InfoManager.GetInfo(10502).Titulo);
            Assert.Equal("Bares", CategoriasManager.GetCategoria("es", 402).Nombre);
            noticias = MisarexDatabase.GetMuniCat(1, 5);
            Assert.Equal((3, 2), (noticias.InfoCount, noticias.UnreadCount));
        }

        [Fact]
        public void AnUnknownPostcodeFailsAndAKnownOneAddsItsMunicipality()
        {
            LoadSeed();
            // A postcode that is not in the server data makes the callback report failure.
            Assert.False(Refresh(49999, "Prueba").callback.Success);
            // the server may send a town's postcodes as strings
            JsonNode data = JsonNode.Parse(File.ReadAllText(server.DataFile));
            // Municipality 2's postcodes are rewritten as JSON strings. Asking by 42101 adds the
            // town, and 42100 then finds it too, so both string values were stored as postcodes.
            data["munis"].AsArray().First(x => (int)x["id"] == 2)["cps"] = new JsonArray("42100", "42101");
            File.WriteAllText(server.DataFile, data.ToJsonString());
            Assert.True(Refresh(42101, "Prueba").callback.Success);
            Assert.Equal("Fuentesoria del Río", MunicipiosManager.GetMunicipioPorCodigoPostal(42100, false).Poblacion);
        }

        [Fact]
        public void WithTheServerDownTheEventStillComesWithSuccessFalse()
        {
            // Port 1 on the loopback address refuses the connection. The finally block restores
            // the fixture's URL for the later tests in the collection.
            Environment.SetEnvironmentVariable("MISAREX_HOST", "http://127.0.0.1:1");
            try
            {
                // A ping limited to 2000 ms must report false. The refresh must still call back
                // and raise its FullData event, both with Success false.
                Assert.False(QueryServer.Ping(2000).Result);
                var down = Refresh(0, "Caido");
                Assert.False(down.callback.Success);
                Assert.Equal((UpdateType.FullData, false), (down.raised.UpdateType, down.raised.Success));
            }
            finally
            {
                Environment.SetEnvironmentVariable("MISAREX_HOST", server.Url);
            }
        }
    }
}
