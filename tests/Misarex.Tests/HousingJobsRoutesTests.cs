/*
 * Drives the app through its housing, jobs and routes sections by sending tap and dialog commands
 * in a single app run, then checks the printed screens and intents. StartPathTests.After cuts out
 * what one command printed, and StartPathTests.LastScreen gives what the final command printed.
 * The server's shared data decides which ads, offers and routes each list shows.
 */
using Xunit;

namespace Misarex.Tests
{
    /// <summary>
    /// Housing ads, job offers and routes, from the home screen, on the device stand-in against
    /// the server stand-in's data (municipality 1).
    /// </summary>
    [Collection("server")]
    public class HousingJobsRoutesTests
    {
        private readonly ServerFixture server;

        /// <summary>
        /// xUnit passes in the one ServerFixture shared by the "server" collection, so the server
        /// is already answering and MISAREX_HOST already points at it.
        /// </summary>
        public HousingJobsRoutesTests(ServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public void TheHousingFilterNarrowsTheListAndAnAdShowsPriceRoomsAndCalls()
        {
            // One run goes from home into Vivienda, picks the Alquiler type in the btnTipo dialog,
            // opens one rental ad and taps its call button. Each assertion below reads only the
            // part of the output after its own command.
            string output = StartPathTests.Run(StartPathTests.PhoneAtHome(), "tap Vivienda", "tap btnTipo", "dialog Alquiler",
                "tap Se alquila apartamento con garaje", "tap btnCall");
            // Before filtering, the list still holds the sale ad, so the later absence of that ad
            // is due to the Alquiler filter.
            Assert.Contains("Se vende casa de pueblo", StartPathTests.After(output, "tap Vivienda"));
            string alquiler = StartPathTests.After(output, "dialog Alquiler");
            // The row count pins the filtered list to exactly the two rentals. "Se alquila
            // apartamento con garaje" is the second one, and the run taps it next.
            Assert.Contains("lista ListView (2 rows)", alquiler);
            Assert.Contains("Se alquila piso céntrico", alquiler);
            Assert.DoesNotContain("Se vende casa de pueblo", alquiler);

            string detail = StartPathTests.After(output, "tap Se alquila apartamento con garaje");
            Assert.Contains("== ViviendaInfoDetail ==", detail);
            // The price is shown in a field named precio_restaurante, so the check goes by that
            // field name and not by its meaning.
            Assert.Contains("precio_restaurante TextView \"480 €\"", detail);
            Assert.Contains("labelhabitaciones TextView \"3\"", detail);
            Assert.Contains("labeldormitorios TextView \"2\"", detail);
            // Calling is checked through the VIEW intent the device prints with a tel: URI, not by
            // a real call.
            Assert.Contains("INTENT: android.intent.action.VIEW tel:600000670", StartPathTests.After(output, "tap btnCall"));
        }

        [Fact]
        public void AJobOfferShowsItsCategoryAddressAndPhoneInTheirFields()
        {
            // The Ofertas filter has to hide the person offering work before the run taps the
            // agricultural job.
            string output = StartPathTests.Run(StartPathTests.PhoneAtHome(), "tap Empleo", "tap btnTipo", "dialog Ofertas",
                "tap Se necesita peón agrícola");
            Assert.DoesNotContain("Me ofrezco para cuidar personas mayores", StartPathTests.After(output, "dialog Ofertas"));
            // Nothing follows the last tap, so the detail screen is simply the last screen
            // printed.
            string detail = StartPathTests.LastScreen(output);
            Assert.Contains("== EmpleoInfoDetail ==", detail);
            Assert.Contains("lblCategoriaNombre TextView \"Ofertas\"", detail);
            Assert.Contains("lblDireccion TextView \"Finca La Vega, camino de Soria\"", detail);
            Assert.Contains("numTelef TextView \"600000770\"", detail);
        }

        [Fact]
        public void TheRouteFiltersCombineAndARouteShowsTypeDifficultyAndDirections()
        {
            // Both route filters are applied in turn: first the type (En bici), then the
            // difficulty (Fácil). After that the run opens the remaining route and asks for
            // directions on foot.
            string output = StartPathTests.Run(StartPathTests.PhoneAtHome(), "tap Rutas", "tap btnTipo", "dialog En bici",
                "tap btnDificultad", "dialog Fácil", "tap Vía verde en bici", "tap btnMiRuta", "dialog A Pie");
            string bici = StartPathTests.After(output, "dialog En bici");
            Assert.Contains("Vuelta a la sierra en bici", bici);
            Assert.DoesNotContain("Paseo de la ribera", bici);
            string biciFacil = StartPathTests.After(output, "dialog Fácil");
            // Only one bike route is also easy, which shows that the second filter narrows the
            // first one and does not replace it.
            Assert.Contains("lista ListView (1 rows)", biciFacil);
            Assert.Contains("Vía verde en bici", biciFacil);

            string detail = StartPathTests.After(output, "tap Vía verde en bici");
            Assert.Contains("txtTipo TextView \"En bici\"", detail);
            Assert.Contains("txtDificultad TextView \"Fácil\"", detail);
            // Choosing A Pie yields dirflg=w in the maps URL, with an empty saddr and the route's
            // coordinates as daddr. The intent is addressed to the maps component.
            Assert.Contains("INTENT: android.intent.action.VIEW https://maps.google.com/maps?saddr=&daddr=41.7030,-2.4100&dirflg=w&sensor=true"
                + " component=com.google.android.apps.maps/com.google.android.maps.MapsActivity", StartPathTests.After(output, "dialog A Pie"));
        }
    }
}
