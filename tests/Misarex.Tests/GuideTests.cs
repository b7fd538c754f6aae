/*
 * Checks the guide sections against the server's data by running command scripts through
 * StartPathTests. Every test uses one phone shared by the class, and each script starts at the
 * home screen of municipality 1. Assertions match widget ids and quoted texts exactly as the run
 * prints them, along with the INTENT lines the app emits for calls, mail, maps and web. The
 * subscription test also reads the server's /_stub/state endpoint with HttpClient to see the
 * preference the app sent.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using Xunit;

namespace Misarex.Tests
{
    /// <summary>
    /// The local guide on the device against the server stand-in: shops, associations, contacts,
    /// emergency phones and the mayor's welcome, each from the home screen of municipality 1.
    /// </summary>
    [Collection("server")]
    public class GuideTests
    {
        // these jobs only read, or touch what no other test here reads: one phone for all
        private static readonly Lazy<string> phone = new Lazy<string>(StartPathTests.PhoneAtHome);
        /// <summary>
        /// Used for the server's URL, both in the state query and in nothing else here.
        /// </summary>
        private readonly ServerFixture server;

        public GuideTests(ServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public void ShopSearchAndFilterNarrowTheListAndAShopShowsItsOffer()
        {
            // The script searches "esquina" and filters by Hostelería and then by Alimentación. It
            // then opens row 1 twice: first the shop, then row 1 of the shop's own list, which is
            // its offer.
            string output = StartPathTests.Run(phone.Value, "tap Comercios", "type txtTexto esquina", "tap btnTipo", "dialog Hostelería",
                "tap btnTipo", "dialog Alimentación", "item lista 1", "item lista 1");
            string list = StartPathTests.After(output, "tap Comercios");
            Assert.Contains("\"Bar El Puente\"", list);
            Assert.Contains("\"Talleres Hermanos Gil\"", list);
            string searched = StartPathTests.After(output, "type txtTexto");
            Assert.Contains("\"Ultramarinos La Esquina\"", searched);
            Assert.DoesNotContain("\"Bar El Puente\"", searched);
            // The Hostelería filter on top of the search leaves a single row.
            Assert.Contains("lista ListView (1 rows)", StartPathTests.After(output, "dialog Hostelería"));
            string shop = StartPathTests.After(output, "item lista 1");
            Assert.Contains("lbl_campo_telefono TextView \"975000301\"", shop);
            Assert.Contains("Images.ashx?id2=10401&id4=2", shop);
            Assert.Contains("events_item_titulo TextView \"Ofertas de Navidad en Ultramarinos La Esquina\"", shop);
            string offer = StartPathTests.LastScreen(output);
            Assert.Contains("== ComerciosEventoInfoScreen ==", offer);
            Assert.Contains("txtNombreMini TextView \"Ultramarinos La Esquina\"", offer);
            Assert.Contains("txtInfo TextView \"Descuentos del 10 %", offer);
        }

        [Fact]
        public void SubscribingToAnAssociationChangesThePreferenceTheServerReceives()
        {
            // Subscribing asks for confirmation. After Aceptar the star is on, and the
            // association's own detail shows the active bell.
            string output = StartPathTests.Run(phone.Value, "tap Asociaciones", "tap info_btn_suscribir", "dialog Aceptar", "item lista 1");
            Assert.Contains("-- dialog: Suscribirse a esta Asociación --", StartPathTests.After(output, "tap info_btn_suscribir"));
            Assert.Contains("info_btn_suscribir ImageButton @drawable/ic_star_on", StartPathTests.After(output, "dialog Aceptar"));
            Assert.Contains("btnSuscribirse ImageButton @drawable/bell_active", StartPathTests.LastScreen(output));
            using (var http = new HttpClient())
            {
                // Polled because the preference may reach the server after the script ends. The
                // check passes when any registration's entry for municipality 1, split on '#',
                // contains 11001.
                Assert.True(TestData.WaitFor(() =>
                {
                    JsonNode state = JsonNode.Parse(http.GetStringAsync(server.Url + "/_stub/state").Result);
                    return state["regids"].AsObject().Any(r => r.Value["munis"]["1"]?.GetValue<string>().Split('#').Contains("11001") == true);
                }));
            }
        }

        [Fact]
        public void ContactsDrillDownToAContactWhoseCallButtonDials()
        {
            string output = StartPathTests.Run(phone.Value, "tap Contactos", "tap Sanidad", "item lista 0", "tap buttonPhone");
            string tiles = StartPathTests.After(output, "tap Contactos");
            Assert.Contains("contact_item_nombre TextView \"Edificios municipales\"", tiles);
            // Sanidad holds a subcategory, whose only contact is shown in its place
            Assert.Contains("lista ListView (1 rows)", StartPathTests.After(output, "tap Sanidad"));
            // a category the server added after the seeded ones gets a colour too
            Assert.Contains("contact_item_nombre TextView \"Juzgado de paz\"", tiles);
            // The call button emits a VIEW intent with a tel: URI holding the contact's number.
            string contact = StartPathTests.After(output, "tap buttonPhone");
            Assert.Contains("INTENT: android.intent.action.VIEW tel:975000130", contact);
            Assert.Contains("tvTituloDetalle TextView \"Consultorio médico de Valdemarín\"", contact);
        }

        [Fact]
        public void ATileWithOwnContactsListsThemAndTheTownHallMailsRoutesAndOpensItsWeb()
        {
            // This tile has contacts of its own, listed directly in two rows. Row 0 is the town
            // hall, and its mail, route and web buttons each emit an intent.
            string output = StartPathTests.Run(phone.Value, "tap Contactos", "tap Edificios municipales", "item lista 0",
                "tap buttonMail", "tap buttonView", "dialog A Pie", "tap buttonWeb");
            string list = StartPathTests.After(output, "tap Edificios municipales");
            Assert.Contains("lista ListView (2 rows)", list);
            Assert.Contains("contact_item_nombre TextView \"Hogar del jubilado\"", list);
            Assert.Contains("tvTituloDetalle TextView \"Ayuntamiento\"", StartPathTests.After(output, "item lista 0"));
            Assert.Contains("INTENT: android.intent.action.SEND type=text/plain android.intent.extra.EMAIL=ayuntamiento@valdemarin.example", output);
            // Choosing A Pie in the dialog puts dirflg=w into the maps route to the hall's
            // coordinates.
            Assert.Contains("INTENT: android.intent.action.VIEW https://maps.google.com/maps?saddr=&daddr=41.7005,-2.4005&dirflg=w", output);
            Assert.Contains("INTENT: android.intent.action.VIEW http://www.valdemarin.example", output);
        }

        [Fact]
        public void EmergencyPhonesListTheMunicipalitysNumbersAndATapCallsOrMails()
        {
            // Numbers and the mail address on the emergency screen can be tapped: a number sends a
            // tel: VIEW intent and the address a mailto: VIEW intent.
            string output = StartPathTests.Run(phone.Value, "tap btnEmergencias", "tap 975000103", "tap ayuntamiento@valdemarin.example");
            string screen = StartPathTests.After(output, "tap btnEmergencias");
            Assert.Contains("== EmergenciasScreen ==", screen);
            Assert.Contains("Emergencias:   112", screen);
            Assert.Contains("INTENT: android.intent.action.VIEW tel:975000103", StartPathTests.After(output, "tap 975000103"));
            Assert.Contains("INTENT: android.intent.action.VIEW mailto:ayuntamiento@valdemarin.example", StartPathTests.After(output, "tap ayuntamiento"));
        }

        [Fact]
        public void TheMayorsWelcomeShowsItsTextAndOpensTheGovernmentTeam()
        {
            // The welcome image opens the mayor's text, and its button leads to the government
            // team screen.
            string output = StartPathTests.Run(phone.Value, "tap imgBienvenido", "tap btnEquipoGob");
            Assert.Contains("textView2 TextView \"Bienvenidos a Valdemarín de Arriba.", StartPathTests.After(output, "tap imgBienvenido"));
            string team = StartPathTests.LastScreen(output);
            Assert.Contains("== EquipoGobiernoScreen ==", team);
            Assert.Contains("Alcaldesa: Marta Ruiz Gil", team);
        }
    }
}
