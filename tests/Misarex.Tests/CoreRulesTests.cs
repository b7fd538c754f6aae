/*
 * Exercises the core rules by calling the BL managers and the core helpers directly, with no
 * screens involved. Each test reads its outcome back through the same managers or through
 * MisarexDatabase, so all tests share the one local store those classes open. Each test uses its
 * own IDs, such as 901, 5001, 7001 or 950, so its rows do not mix with another test's rows. Some
 * tests write keyed parameters, such as Max_prueba, that persist between runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Misarex.BL;
using Misarex.BL.Managers;
using Misarex.DAL;
using Misarex.DL;
using Xunit;
using CoreHelpers = Misarex.Core.Helpers;

namespace Misarex.Tests
{
    public class CoreRulesTests
    {
        [Fact]
        public void SavingAMunicipalityReplacesItsPostcodeSet()
        {
            // Postcodes are saved through their municipality; after the first save, postcode 90002
            // must resolve to municipality 901.
            var muni = new Municipio { ID = 901, Poblacion = "Villa", Provincia = "Prov" };
            muni.CodigosPostales.Add(new CodigoPostal { CPostal = 90001 });
            muni.CodigosPostales.Add(new CodigoPostal { CPostal = 90002 });
            MunicipiosManager.UpdateMunicipio(muni, true);
            Assert.Equal(901, MunicipiosManager.GetMunicipioPorCodigoPostal(90002, false).ID);

            // Saving again with a new list holding only 90003 must replace the set rather than add
            // to it: 90001 no longer finds the town, and the reloaded set is exactly {90003}.
            muni.CodigosPostales = new List<CodigoPostal> { new CodigoPostal { CPostal = 90003 } };
            MunicipiosManager.UpdateMunicipio(muni, true);
            Assert.Null(MunicipiosManager.GetMunicipioPorCodigoPostal(90001, false));
            Assert.Equal(new[] { 90003 }, MunicipiosManager.GetMunicipio(901, true).CodigosPostales.Select(x => x.CPostal));
        }

        [Fact]
        public void SaveInfosKeepsTheLocalReadFlagAndDeletesWithdrawnInfos()
        {
            // First save: 5001 is stored already marked read, and 5002 is an ordinary item of
            // TipoInfo 5.
            DataManager.SaveInfos(new[] {
                new Info { ID = 5001, MunicipioID = 902, TipoInfo = 5, CategoriaID = 5, Titulo = "a", Leido = true },
                new Info { ID = 5002, MunicipioID = 902, TipoInfo = 5, CategoriaID = 5, Titulo = "b" } }, true);

            // Second save: 5001 comes back with a new title and Leido false, and 5002 comes back
            // with TipoInfo 0. The asserts show that the stored read flag wins over the incoming
            // one, the title follows the new copy, and a TipoInfo of 0 removes the item.
            DataManager.SaveInfos(new[] {
                new Info { ID = 5001, MunicipioID = 902, TipoInfo = 5, CategoriaID = 5, Titulo = "a2", Leido = false },
                new Info { ID = 5002, MunicipioID = 902, TipoInfo = 0 } }, true);

            Info kept = InfoManager.GetInfo(5001);
            Assert.True(kept.Leido);
            Assert.Equal("a2", kept.Titulo);
            Assert.Null(InfoManager.GetInfo(5002));
        }

        [Fact]
        public void FavouritesAddRemoveAndAddingTwiceDoesNotThrow()
        {
            // Adding 7001 twice must leave exactly one favourite row for it. The final remove, on
            // a favourite that is already gone, must not throw either.
            FavoritesManager.AddFavorite(7001);
            FavoritesManager.AddFavorite(7001);
            Assert.True(FavoritesManager.IsFavorite(7001));
            Assert.Single(DataManager.GetFavorites(), x => x.InfoID == 7001);

            FavoritesManager.RemoveFavorite(7001);
            Assert.False(FavoritesManager.IsFavorite(7001));
            FavoritesManager.RemoveFavorite(7001);
        }

        [Fact]
        public void CategoryCountersFollowTheTreeAndTheReadFlag()
        {
            // Tree: Raiz 99 has children Hija 9901 (with child Nieta 99011) and Vacia 9902, which
            // has no infos. The null check stops a rerun from inserting the same tree a second
            // time.
            var root = new Categoria { ID2 = 99, Idioma = "es", Nombre = "Raiz" };
            var hija = new Categoria { ID2 = 9901, Nombre = "Hija" };
            hija.CatHijas.Add(new Categoria { ID2 = 99011, Nombre = "Nieta" });
            root.CatHijas.Add(hija);
            root.CatHijas.Add(new Categoria { ID2 = 9902, Nombre = "Vacia" });
            if (CategoriasManager.GetCategoria("es", 99) == null)
                DataManager.InsertCategorias(new[] { root });

            Func<int, int, Info> info = (id, cat) => new Info { ID = id, MunicipioID = 950, TipoInfo = 99, CategoriaID = cat, Titulo = "i" + id };
            var read = info(8001, 99);
            read.Leido = true;
            // Municipality 950 gets two infos in 99, one of them (8001) read, one in 9901 and two
            // in 99011. Expected root counters are 5 in total, 4 unread and 2 directly in 99. Hija
            // has 3 in total (1 of its own plus 2 from Nieta), all unread, with 1 directly in it.
            DataManager.SaveInfos(new[] { read, info(8002, 99), info(8003, 9901), info(8004, 99011), info(8005, 99011) }, false);

            int infoCount, unreadCount;
            UpdateManager.UpdateCatRecursive(950, 99, out infoCount, out unreadCount);
            Assert.Equal(5, infoCount);
            Assert.Equal(4, unreadCount);
            MuniCat mcRoot = MisarexDatabase.GetMuniCat(950, 99);
            Assert.Equal((5, 4, 2), (mcRoot.InfoCount, mcRoot.UnreadCount, mcRoot.InfoCountInCat));
            MuniCat mcHija = MisarexDatabase.GetMuniCat(950, 9901);
            Assert.Equal((3, 3, 1), (mcHija.InfoCount, mcHija.UnreadCount, mcHija.InfoCountInCat));

            // Marking 8004 read must lower the unread count at every level of its branch: root
            // from 4 to 3, Hija from 3 to 2 and Nieta from 2 to 1. Only the root is polled with
            // WaitFor, so the test allows the counters to change after SetInfoToLeido returns.
            CoreHelpers.SetInfoToLeido(InfoManager.GetInfo(8004));
            Assert.True(TestData.WaitFor(() => MisarexDatabase.GetMuniCat(950, 99).UnreadCount == 3));
            Assert.Equal(2, MisarexDatabase.GetMuniCat(950, 9901).UnreadCount);
            Assert.Equal(1, MisarexDatabase.GetMuniCat(950, 99011).UnreadCount);
        }

        [Fact]
        public void DeletingACategoryByItsIdTakesItsChildrenAndTheirNotices()
        {
            var root = new Categoria { ID2 = 98, Idioma = "es", Nombre = "Raiz" };
            root.CatHijas.Add(new Categoria { ID2 = 9801, Nombre = "Hija" });
            DataManager.InsertCategorias(new[] { root });
            DataManager.SaveInfos(new[] { new Info { ID = 8101, MunicipioID = 951, TipoInfo = 98, CategoriaID = 9801, Titulo = "i" } }, false);
            UpdateManager.UpdateCatRecursive(951, 98, out _, out _);

            // The delete takes the row ID, which is looked up here by language and ID2 98.
            // Afterwards, child 9801 and info 8101, filed under that child, must both be gone.
            DataManager.DeleteCategoria(CategoriasManager.GetCategoria("es", 98).ID);
            Assert.Null(CategoriasManager.GetCategoria("es", 9801));
            Assert.Null(InfoManager.GetInfo(8101));
        }

        [Fact]
        public void ParametersHaveTheirDefaultsAndStampsArePadded()
        {
            // With nothing stored, municipality 777 reads the minimum 14-digit stamp. The key
            // lastUpd_777 is the one this getter reads, and a 12-digit value comes back with 00
            // seconds appended.
            Assert.Equal("00010101000000", ParametrosManager.GetParametro_LastUpdated(777));
            ParametrosManager.UpdateParametro("lastUpd_777", "202401011230");
            Assert.Equal("20240101123000", ParametrosManager.GetParametro_LastUpdated(777));
            // The boot-update flag defaults to "0". GetParametro_LastMuni returns its argument
            // until UpdateParametro_LastMuni stores a value.
            Assert.Equal("0", ParametrosManager.GetParametro_AndroidUpdOnBoot());
            Assert.Equal("-1", ParametrosManager.GetParametro_LastMuni("-1"));
            ParametrosManager.UpdateParametro_LastMuni("3");
            Assert.Equal("3", ParametrosManager.GetParametro_LastMuni("-1"));
        }

        [Fact]
        public void ControlMaxAccionesAllowsTheWindowThenBlocks()
        {
            // With a limit of 3 for the key "prueba", the first three calls return false (allowed)
            // and every call from the fourth on returns true (blocked).
            Assert.False(CoreHelpers.ControlMaxAcciones("prueba", 10, 3, 60));
            Assert.False(CoreHelpers.ControlMaxAcciones("prueba", 10, 3, 60));
            Assert.False(CoreHelpers.ControlMaxAcciones("prueba", 10, 3, 60));
            Assert.True(CoreHelpers.ControlMaxAcciones("prueba", 10, 3, 60));
            Assert.True(CoreHelpers.ControlMaxAcciones("prueba", 10, 3, 60));

            // a window that has passed starts again
            ParametrosManager.UpdateParametro("Max_otra", DateTime.Now.AddMinutes(-11).ToString("yyyy-MM-dd HH:mm:ss") + "|3");
            // The stored value is a start time and a count joined by '|'. A start 11 minutes back
            // is treated as expired for the argument 10, so this call is allowed and the start is
            // rewritten to today.
            Assert.False(CoreHelpers.ControlMaxAcciones("otra", 10, 3, 60));
            Assert.StartsWith(DateTime.Now.ToString("yyyy-MM-dd"), ParametrosManager.GetParametroValue("Max_otra", ""));
            // An empty action name throws ApplicationException instead of being counted.
            Assert.Throws<ApplicationException>(() => CoreHelpers.ControlMaxAcciones("", 10, 3, 60));
        }

        [Fact]
        public void PrefNotifHelpers()
        {
            // With nothing saved, municipality 960 gets a default of six negative codes joined by
            // '#'. Saving "#-1##-2#" shows that empty entries and outer separators are dropped.
            Assert.Equal("-1#-2#-3#-4#-5#-8", CoreHelpers.GetPrefNotif(960));
            CoreHelpers.SavePrefNotif(960, "#-1##-2#");
            Assert.Equal("-1#-2", CoreHelpers.GetPrefNotif(960));
            // Adding 7 when it is already present moves it to the end instead of duplicating it,
            // and deleting -2 leaves the other codes in their order.
            Assert.Equal("-1#-2#7", CoreHelpers.AddPrefNotifValue("7", "-1#7#-2"));
            Assert.Equal("-1#7", CoreHelpers.DelPrefNotifValue("-2", "-1#-2#7"));
        }

        [Fact]
        public void ParseLastUpdReadsStampsAndFallsBack()
        {
            var def = new DateTime(2020, 1, 1);
            // Only a full 14-digit stamp in range parses. The minimum stamp, a 12-digit stamp and
            // a 1999 stamp all return the given default.
            Assert.Equal(new DateTime(2023, 4, 15, 8, 30, 0), CoreHelpers.ParseLastUpd("20230415083000", def));
            Assert.Equal(def, CoreHelpers.ParseLastUpd("00010101000000", def));
            Assert.Equal(def, CoreHelpers.ParseLastUpd("202304150830", def));
            Assert.Equal(def, CoreHelpers.ParseLastUpd("19990415083000", def));
        }
    }
}
