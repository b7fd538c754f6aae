/*
 * Drives the app from its home screen through scripted steps and checks the printed screens,
 * toasts, spoken text and intents for bandos, news, the agenda, favourites, the news image zoom
 * and sharing. Each test gets a phone folder from StartPathTests.PhoneAtHome and passes it with
 * step strings to StartPathTests.Run. It then asserts on slices of the returned text, taken by
 * StartPathTests.After for a given step or by LastScreen for the end. Some tests also open the
 * phone's MisarexDB.db3 through SQLite to check what the app stored, and one downloads from the
 * server's Url to compare bytes with a saved file. Being in the xUnit collection "server", these
 * tests receive the shared ServerFixture and do not run in parallel with other tests in that
 * collection.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Misarex.Tests
{
    /// <summary>
    /// The bandos, news and agenda of Valdemarín de Arriba from the home screen, on the device
    /// against the server stand-in.
    /// </summary>
    [Collection("server")]
    public class BandosNoticiasAgendaTests
    {
        /// <summary>
        /// Provides Url, the base address used to build the expected image and share links.
        /// </summary>
        private readonly ServerFixture server;

        public BandosNoticiasAgendaTests(ServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public void TheBandosListOpensABandoReadAloudAndHomeCountsItRead()
        {
            string phone = StartPathTests.PhoneAtHome();
            // The steps run in order: open home menu row 0, open list row 3, play the bando,
            // accept the dialog, then go back twice to the home screen.
            string output = StartPathTests.Run(phone, "wait 1000", "item MenuListView 0", "item lista 3", "tap iv_play_bando", "dialog Aceptar", "back", "back");
            // the home screen once the start's sync has settled
            Assert.Contains("\"Bandos\"\n      tvUnreadCount TextView \"3\"", StartPathTests.After(output, "wait 1000"));
            string list = StartPathTests.After(output, "item MenuListView 0");
            Assert.Contains("== MisarexScreen ==", list);
            Assert.Contains("lista ListView (4 rows)", list);
            Assert.Contains("events_item_tipo TextView \"Farmacias de guardia\"", list);
            Assert.Contains("events_item_titulo TextView \"Corte de agua en la calle Mayor\"", list);
            string detail = StartPathTests.After(output, "item lista 3");
            Assert.Contains("== MisarexInfoDetail ==", detail);
            Assert.Contains("tv_titulo1 TextView \"El Ayuntamiento informa...\"", detail);
            Assert.Contains("tv_mensaje_subtit TextView \"Corte de agua en la calle Mayor\"", detail);
            // Only the end of the date line is matched, so the day and month text before it is not
            // checked.
            Assert.Contains("2026 09:00 h.\"", detail);
            // The trailing newline makes the spoken text match as a whole line, not as the start
            // of a longer one.
            Assert.Contains("TTS: Corte de agua en la calle Mayor\n", StartPathTests.After(output, "dialog Aceptar"));
            // Here the line right after "Bandos" is the next row marker, so no tvUnreadCount line
            // is printed for that row any more, unlike the "3" seen after the first wait.
            Assert.Contains("\"Bandos\"\n    [row 1]", StartPathTests.LastScreen(output));
        }

        [Fact]
        public void TheNewsListOpensANewsItem()
        {
            string phone = StartPathTests.PhoneAtHome();
            string output = StartPathTests.Run(phone, "item MenuListView 3", "item lista 0");
            string list = StartPathTests.After(output, "item MenuListView 3");
            Assert.Contains("== NoticiasScreen ==", list);
            Assert.Contains("info_empllanc_titulo TextView \"Ampliación del horario de la biblioteca\"", list);
            // the newest first
            string first = Regex.Match(list, "\\[row 0\\]\n(?:.*\n)*?\\s*info_empllanc_titulo TextView (\".*\")").Groups[1].Value;
            string detail = StartPathTests.LastScreen(output);
            Assert.Contains("== NoticiasInfoDetail ==", detail);
            // first holds the quoted title of row 0: the lazy (?:.*\n)*? skips the fewest lines
            // after [row 0] needed to reach its first info_empllanc_titulo. If nothing matches,
            // first is empty and this looks for a bare "txtTitular TextView " line.
            Assert.Contains("txtTitular TextView " + first + "\n", detail);
            // The day is left open as any two digits, while the month and year are fixed at
            // 12/2026.
            Assert.Matches("txtPubli TextView \"\\d\\d/12/2026\"", detail);
        }

        [Fact]
        public void TheAgendaShowsUpcomingThenPastEventsAndAddsOneToTheCalendar()
        {
            string phone = StartPathTests.PhoneAtHome();
            // Menu row 1 opens the agenda. btnTipo brings up a dialog whose option 1 switches to
            // past events; then the first past event opens and its calendar button is tapped.
            string output = StartPathTests.Run(phone, "item MenuListView 1", "tap btnTipo", "dialog 1", "item lista 0", "tap btnCalendario");
            string upcoming = StartPathTests.After(output, "item MenuListView 1");
            Assert.Contains("btnTipo Button \"Eventos próximos\"", upcoming);
            Assert.Contains("\"Plazo de pago del IBI\"", upcoming);
            Assert.DoesNotContain("\"Carrera popular de otoño\"", upcoming);
            string past = StartPathTests.After(output, "dialog 1");
            // The expected label begins with a space, and it is matched with that space.
            Assert.Contains("btnTipo Button \" Eventos pasados\"", past);
            Assert.Contains("lista ListView (3 rows)", past);
            Assert.DoesNotContain("\"Plazo de pago del IBI\"", past);
            string detail = StartPathTests.After(output, "item lista 0");
            Assert.Contains("tvTitulo TextView \"Carrera popular de otoño\"", detail);
            Assert.Contains("tvSubtitulo TextView \"Deportes\"", detail);
            Assert.Contains("labelFecha TextView \"Inicio:\"", detail);

            // Single throws unless exactly one output line starts with the EDIT action, so a
            // second calendar intent also fails the test.
            string intent = output.Split('\n').Single(x => x.StartsWith("INTENT: android.intent.action.EDIT"));
            Assert.Contains("type=vnd.android.cursor.item/event", intent);
            Assert.Contains("allDay=True title=Carrera popular de otoño description=Carrera de 5 km", intent);
            // the event's day at local midnight (the seconds are those of the moment of the tap)
            long begin = long.Parse(intent.Split(' ').Single(x => x.StartsWith("beginTime=")).Substring(10));
            long midnight = new DateTimeOffset(new DateTime(2026, 11, 22, 0, 0, 0, DateTimeKind.Local)).ToUnixTimeMilliseconds();
            // The range 0 to 59999 lets begin fall anywhere in the first minute after that
            // midnight; midnight plus 61000 would fail.
            Assert.InRange(begin - midnight, 0, 59999);
            // endTime must equal beginTime. The trailing space stops a longer number that begins
            // with the same digits from matching.
            Assert.Contains("endTime=" + begin + " ", intent);
        }

        [Fact]
        public void ANewsItemIsMarkedFavouriteAndUnmarked()
        {
            string phone = StartPathTests.PhoneAtHome();
            int[] favorites = null;
            // The lambda fills favorites from the database when Run calls it. If it is never
            // called, favorites stays null and Assert.Single below throws.
            string output = StartPathTests.Run(phone, () => favorites = Favorites(phone),
                "item MenuListView 3", "item lista 0", "tap btnFav", null, "tap btnFav");
            // Assert.Single needs exactly one favourite id at that point, and Titulo ties that id
            // to the opened item through its stored title.
            Assert.Contains("txtTitular TextView \"" + Titulo(phone, Assert.Single(favorites)) + "\"", StartPathTests.After(output, "item lista 0"));
            Assert.Contains("TOAST: Añadido a Favoritos", output);
            // The filled Star follows a btnFav tap and Star_None shows on the last screen; the
            // final Favorites read checks that the row is also gone from the database.
            Assert.Contains("btnFav ImageButton @drawable/Star\n", StartPathTests.After(output, "tap btnFav"));
            Assert.Contains("TOAST: Eliminado de Favoritos", output);
            Assert.Contains("btnFav ImageButton @drawable/Star_None\n", StartPathTests.LastScreen(output));
            Assert.Empty(Favorites(phone));
        }

        [Fact]
        public void TheNewsImageOpensZoomedAndIsSaved()
        {
            string phone = StartPathTests.PhoneAtHome();
            // The news detail is started directly for InfoID 10501, not reached through the news
            // list.
            string output = StartPathTests.Run(phone, "start NoticiasInfoDetail InfoID=10501", "tap preview", "longtap imgView", "dialog Guardar Imagen");
            // The preview URL carries mw=1080, while the zoomed view's URL below has no mw
            // parameter.
            Assert.Contains("preview ImageView " + server.Url + "/Images.ashx?id2=10501&v=1&mw=1080\n", StartPathTests.After(output, "start NoticiasInfoDetail"));
            Assert.Contains("== ImageZoom ==\nimgView ScaleImageView " + server.Url + "/Images.ashx?id2=10501&v=1\n", StartPathTests.After(output, "tap preview"));
            Assert.Contains("\"Imagen guardada correctamente\"", StartPathTests.LastScreen(output));
            // Single throws unless exactly one img_*.jpg exists anywhere under the phone's sdcard
            // folder.
            string saved = Directory.GetFiles(Path.Combine(phone, "sdcard"), "img_*.jpg", SearchOption.AllDirectories).Single();
            Assert.EndsWith(Path.Combine("DCIM", "Misarex.es", Path.GetFileName(saved)), saved);
            // The saved file must match, byte for byte, what the server returns for the zoomed
            // image's URL; .Result blocks until the download ends.
            using (var http = new System.Net.Http.HttpClient())
                Assert.Equal(http.GetByteArrayAsync(server.Url + "/Images.ashx?id2=10501&v=1").Result, File.ReadAllBytes(saved));
        }

        [Fact]
        public void ABandoIsSharedOnFacebookAndByWhatsApp()
        {
            string phone = StartPathTests.PhoneAtHome();
            string output = StartPathTests.Run(phone, "item MenuListView 0", "item lista 3", "tap ib_share", "dialog Facebook", "back", "tap ib_share", "dialog Whatsapp");
            // The shared link is the server's info page for id 10101, the bando opened from list
            // row 3.
            string infoUrl = server.Url + "/info?id=10101";
            // The Facebook sharer receives that link, escaped by Uri.EscapeDataString, as its u
            // parameter.
            Assert.Contains("== CompartirActivity ==\nWebView https://www.facebook.com/sharer/sharer.php?u=" + Uri.EscapeDataString(infoUrl), StartPathTests.After(output, "dialog Facebook"));
            // WhatsApp gets a plain-text SEND whose text is the bando's title, a space, then the
            // unescaped link.
            Assert.Contains("INTENT: android.intent.action.SEND type=text/plain package=com.whatsapp android.intent.extra.TEXT=Corte de agua en la calle Mayor " + infoUrl + "\n", output);
            // After the WhatsApp choice the app is still on the bando detail.
            Assert.Contains("== MisarexInfoDetail ==", StartPathTests.LastScreen(output));
        }

        /// <summary>
        /// Find looks the row up by primary key. sqlite-net's Find gives null for an absent id, so
        /// reading Titulo would then throw NullReferenceException.
        /// </summary>
        private static string Titulo(string phone, int infoID)
        {
            using (var db = new SQLite.SQLiteConnection(Path.Combine(phone, "MisarexDB.db3")))
                return db.Find<Misarex.BL.Info>(infoID).Titulo;
        }

        /// <summary>
        /// Reads the InfoID of every Favorite row; an empty array means nothing is marked.
        /// </summary>
        private static int[] Favorites(string phone)
        {
            using (var db = new SQLite.SQLiteConnection(Path.Combine(phone, "MisarexDB.db3")))
                return db.Table<Misarex.BL.Favorite>().Select(x => x.InfoID).ToArray();
        }
    }
}
