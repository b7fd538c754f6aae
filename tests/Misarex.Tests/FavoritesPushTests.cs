/*
 * Runs command scripts through StartPathTests.Run on a phone directory prepared by PhoneAtHome,
 * then checks the printed output. The scripts cover marking a favourite from a detail, push
 * notices, a boot broadcast and the image gallery. After and LastScreen cut the output to what was
 * printed after a given command, or to the last screen. The one phone is shared by every test in
 * the class.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Misarex.Tests
{
    /// <summary>
    /// The favourites list, push notices, the system receivers and the image gallery, on the device.
    /// </summary>
    [Collection("server")]
    public class FavoritesPushTests
    {
        /// <summary>
        /// Built on first use, then reused by every test in this class.
        /// </summary>
        private static readonly Lazy<string> phone = new Lazy<string>(StartPathTests.PhoneAtHome);
        private readonly ServerFixture server;

        public FavoritesPushTests(ServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public void AFavouriteMarkedOnADetailIsListedOpensThatDetailAndGoesOnceUnmarked()
        {
            // The favourite is added and later removed on the same detail, so the list ends with 0
            // rows. In between, its first row must open the detail of info 10102.
            string output = StartPathTests.Run(phone.Value, "start MisarexInfoDetail InfoID=10102 MunicipioID=1", "tap ib_addfavorites", "back",
                "tap btnFavoritosHdr", "item listaFavorito 0", "tap ib_addfavorites", "back");
            string list = StartPathTests.After(output, "tap btnFavoritosHdr");
            Assert.Contains("favoritosTipo TextView \"BANDO Policía Local\"\n    favoritosDescripcion TextView \"Prohibido aparcar en la plaza\"", list);
            Assert.Contains("tv_mensaje_subtit TextView \"Prohibido aparcar en la plaza\"", StartPathTests.After(output, "item listaFavorito 0"));
            Assert.Contains("listaFavorito ListView (0 rows)", StartPathTests.LastScreen(output));
        }

        [Fact]
        public void APushedNoticeOpensItsDetailInItsMunicipalityOrElseHome()
        {
            // Municipality 2 is first added by postcode 42100, so the pushes for municipality 1
            // arrive while another town is current. The first push shows AvisoDialogo with its
            // fields and plays raw/misarex, Visualizar opens the detail, and back lands home in
            // municipality 1. Info 99999 is not stored, so its Visualizar falls back to the home
            // screen.
            string output = StartPathTests.Run(phone.Value, "tap btnMunicipio", "dialog Añadir municipio", "type buscar_muni_code 42100", "tap buscar_postal_submit", "dialog Aceptar",
                "push titulo=Aviso tipoNotif=2 infoID=10102 muniID=1 municipio=Valdemarín tit_msg=Tráfico msg=Prohibido_aparcar",
                "tap Visualizar", "back",
                "push tipoNotif=1 infoID=99999 muniID=1 msg=Nuevo_bando", "tap Visualizar",
                "push tipoNotif=1 infoID=10101 muniID=1 tit_msg=112 msg=2027");
            Assert.Contains("txtMunicipio TextView \"Fuentesoria del Río Soria\"", StartPathTests.After(output, "dialog Aceptar"));
            string dialog = StartPathTests.After(output, "push titulo=Aviso");
            Assert.Contains("== AvisoDialogo ==\ntv_cabecera_bando TextView \"Aviso Policía\"\ntv_tit_municipio TextView \"Valdemarín\"\ntv_cabecera_msg TextView \"Tráfico\"\ntv_txt TextView \"Prohibido_aparcar\"", dialog);
            Assert.Contains("SOUND: raw/misarex", output);
            Assert.Contains("tv_mensaje_subtit TextView \"Prohibido aparcar en la plaza\"", StartPathTests.After(output, "tap Visualizar"));
            Assert.Contains("txtMunicipio TextView \"Valdemarín de Arriba Soria\"", StartPathTests.After(output, "back"));
            // The slice ends before the third push, so LastScreen here is the screen opened by the
            // second Visualizar.
            Assert.StartsWith("> tap Visualizar\n== InicioScreen ==", StartPathTests.LastScreen(output.Substring(0, output.IndexOf("> push tipoNotif=1 infoID=10101"))));
            // a text of digits stays text
            string digits = StartPathTests.LastScreen(output);
            Assert.Contains("tv_cabecera_msg TextView \"112\"", digits);
            Assert.Contains("tv_txt TextView \"2027\"", digits);
        }

        [Fact]
        public void ABootIsLoggedAndTheGalleryShowsTheUrlsItIsGiven()
        {
            string output = StartPathTests.Run(phone.Value, "broadcast android.intent.action.BOOT_COMPLETED",
                "start ImageGallery Urls=" + server.Url + "/Images.ashx?id2=10101 Urls=" + server.Url + "/Images.ashx?id2=10501");
            // The boot is checked in the app's SQLite file: some AppLog row must start with "BR ".
            using (var db = new SQLite.SQLiteConnection(Path.Combine(phone.Value, "MisarexDB.db3")))
                Assert.Contains(db.Table<Misarex.BL.AppLog>().ToList(), x => x.Texto.StartsWith("BR "));
            // Both Urls extras reach the gallery in order, one ImageView row for each URL.
            Assert.Contains("gallery1 Gallery (2 rows)\n  [row 0]\n    ImageView " + server.Url + "/Images.ashx?id2=10101\n  [row 1]\n    ImageView " + server.Url + "/Images.ashx?id2=10501", StartPathTests.LastScreen(output));
        }
    }
}
