/*
 * Keeps the app's local SQLite store behind one shared connection, which the static constructor
 * opens on first use after creating the eight tables if needed. The data methods are all static
 * and do their connection work under one shared lock object, and most of them turn results into
 * lists inside that lock. Write methods with a txn flag open, commit or roll back their own
 * transaction only when it is true. When they call one another they pass false, so one
 * caller-level transaction covers the nested writes, and the reentrant lock lets the same thread
 * take it again. Municipality and category deletes remove related postal codes, notices and
 * MuniCat rows by hand. Notice and agenda queries filter association and commerce items against a
 * '#'-delimited subscription string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using Misarex.BL;
using Misarex.BL.Contracts;
using System.IO;
using System.Linq.Expressions;
using Java.Text;


namespace Misarex.DL
{
    /// <summary>
    /// Derives from the sqlite-net connection, so the single instance in me can call Table, Insert,
    /// Update, Delete and Query directly, while callers go through the static methods instead of
    /// constructing it.
    /// </summary>
    public class MisarexDatabase : SQLiteConnection
    {
        /// <summary>
        /// The one shared connection, created by the static constructor; every static data method
        /// below works through it.
        /// </summary>
        protected static MisarexDatabase me = null;
        /// <summary>
        /// Guards me. C# lock is reentrant, so methods that call other locking methods here on the
        /// same thread do not deadlock, such as SaveItems calling SaveItem or DeleteMunicipio
        /// calling DeleteInfo.
        /// </summary>
        private static object locker = new object();

        protected static string dbLocation;

        /// <summary>
        /// The false argument stores DateTime values as text rather than ticks, which the SQL date
        /// comparisons in the notice and agenda queries depend on. CreateTable creates each missing
        /// table and adds missing columns to existing ones, so it can run on every start.
        /// </summary>
        protected MisarexDatabase(string path) : base(path, false)
        {
            CreateTable<Parametro>();
            CreateTable<Municipio>();
            CreateTable<CodigoPostal>();
            CreateTable<Info>();
            CreateTable<Categoria>();
            CreateTable<MuniCat>();
            CreateTable<Favorite>();
            CreateTable<AppLog>();
        }

        /// <summary>
        /// Runs once, before any static member is first used, so the path is fixed and the
        /// connection is open before any query; an exception here leaves the type unusable for the
        /// rest of the process.
        /// </summary>
        static MisarexDatabase()
        {
            dbLocation = GetDatabaseFilePath();
            me = new MisarexDatabase(dbLocation);
        }

        /// <summary>
        /// Returns the path captured by the static constructor, which is the file the connection
        /// actually uses.
        /// </summary>
        public static string DatabaseFilePath
        {
            get { return dbLocation; }
        }

        /// <summary>
        /// Combines the Personal special folder with a fixed file name; every call recomputes the
        /// same path.
        /// </summary>
        public static string GetDatabaseFilePath()
        {
            var home = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            var deviceDatabasePath = System.IO.Path.Combine(home, "MisarexDB.db3");

            return deviceDatabasePath;
        }

        private class QueryFechaEventosAgenda
        {
            public DateTime FechaEvento { get; set; }
        }

        private class QueryFechaNoticiasAgenda
        {
            public DateTime Fecha { get; set; }
        }

        /****************************
        * Genérica
        ******************************/
        public static IEnumerable<T> GetItems<T>() where T : class, IBusinessEntity, new()
        {
            lock (locker)
            {
                // ToList runs the query inside the lock, so the caller gets a detached list and
                // never enumerates the shared connection without holding the lock.
                return me.Table<T>().ToList();
            }
        }

        public static T GetItem<T>(int id) where T : class, IBusinessEntity, new()
        {
            T item = null;
            lock (locker)
            {
                // Returns null when no row has that ID.
                item = me.Table<T>().FirstOrDefault(x => x.ID == id);
            }

            return item;
        }

        /// <summary>
        /// Chooses by ID alone: a nonzero ID is taken to be stored and is updated, and zero means
        /// new and is inserted. An update returns the item's ID, while an insert returns whatever
        /// Insert returns, so the two results mean different things. A nonzero ID with no stored
        /// row makes Update change nothing.
        /// </summary>
        public static int SaveItem<T>(T item) where T : class, IBusinessEntity
        {
            lock (locker)
            {
                if (item.ID != 0)
                {
                    me.Update(item);
                    return item.ID;

                }
                else
                {
                    return me.Insert(item);
                }
            }
        }

        /// <summary>
        /// Saves each item through SaveItem under one lock. With txn true the whole batch commits,
        /// or on the first exception it rolls back and the exception propagates unchanged; with txn
        /// false each write stands alone, so a failure leaves earlier items saved.
        /// </summary>
        public static void SaveItems<T>(IEnumerable<T> items, bool txn) where T : class, IBusinessEntity
        {
            lock (locker)
            {
                if (txn)
                    me.BeginTransaction();
                try
                {
                    foreach (var item in items)
                    {
                        SaveItem(item);
                    }
                    if (txn)
                        me.Commit();
                }
                catch
                {
                    if (txn)
                        me.Rollback();
                    throw; // rethrow original exception
                }
            }
        }

        /// <summary>
        /// Deletes by each item's primary key, with the same all-or-nothing rule as SaveItems when
        /// txn is true; items with no stored row delete nothing.
        /// </summary>
        public static void DeleteItems<T>(IEnumerable<T> items, bool txn) where T : class, IBusinessEntity
        {
            lock (locker)
            {
                if (txn)
                    me.BeginTransaction();
                try
                {
                    foreach (var item in items)
                    {
                        me.Delete(item);
                    }
                    if (txn)
                        me.Commit();
                }
                catch
                {
                    if (txn)
                        me.Rollback();
                    throw; // rethrow original exception
                }
            }
        }

        public static int DeleteItem<T>(int id) where T : class, IBusinessEntity, new()
        {
            lock (locker)
            {
                // Builds a throwaway T that carries only the ID, because Delete matches on the
                // primary key alone; returns the number of rows removed, 0 if none had that ID.
                return me.Delete(new T() { ID = id });
            }
        }

        public static void ClearTable<T>() where T : class, IBusinessEntity, new()
        {
            lock (locker)
            {
                // The table name is the class name, so this matches only tables named after their
                // type. It removes every row in one statement without loading any of them.
                var query = string.Format("delete from \"{0}\"", typeof(T).Name);
                me.Execute(query);
            }
        }

        public static int CountTable<T>() where T : class, IBusinessEntity, new()
        {
            lock (locker)
            {
                var query = string.Format("select count (*) from \"{0}\"", typeof(T).Name);
                // Counts in SQL rather than loading the table; an empty table gives 0.
                return me.CreateCommand(query).ExecuteScalar<int>();
            }
        }

        /***********
         * Municipio
         ***********/
        public static Municipio GetMunicipioPorCodigoPostal(int cp)
        {
            lock (locker)
            {
                // The result is the first municipality the join yields for that code; for cp 28001
                // the WHERE ends in CodigoPostal.CPostal = 28001. No match gives null.
                var queryM = "SELECT Municipio.* FROM Municipio INNER JOIN CodigoPostal ON Municipio.ID = CodigoPostal.MunicipioID WHERE CodigoPostal.CPostal = " + cp.ToString();
                IEnumerable<Municipio> items = me.Query<Municipio>(queryM);

                return items.FirstOrDefault();
            }
        }

        /// <summary>
        /// Passes txn false to SaveMunicipio, so the single transaction opened here when txn is
        /// true covers every municipality and its postal codes.
        /// </summary>
        public static void SaveMunicipios(IEnumerable<Municipio> items, bool txn, bool saveCps)
        {
            lock (locker)
            {
                if (txn)
                    me.BeginTransaction();
                try
                {
                    foreach (var item in items)
                    {
                        SaveMunicipio(item, false, saveCps);
                    }
                    if (txn)
                        me.Commit();
                }
                catch
                {
                    if (txn)
                        me.Rollback();
                    throw; // rethrow original exception
                }
            }
        }

        /// <summary>
        /// Unlike SaveItem, existence is checked by looking the ID up instead of trusting a nonzero
        /// ID. Returns the row count from Update or Insert. With saveCps the stored postal codes
        /// are reconciled with item.CodigosPostales, which must then be non-null.
        /// </summary>
        public static int SaveMunicipio(Municipio item, bool txn, bool saveCps)
        {
            lock (locker)
            {
                int res = 0;
                if (txn)
                    me.BeginTransaction();
                try
                {
                    if (GetItem<Municipio>(item.ID) != null)
                        res = me.Update(item);
                    else
                        res = me.Insert(item);
                    if (saveCps)
                    {
                        // Loaded once before any change. The inserts and deletes below do not
                        // alter this list, so both loops compare against the state from before the
                        // call.
                        IEnumerable<CodigoPostal> cpsBd = GetItems<CodigoPostal>();
                        List<CodigoPostal> cpsRecibidos = item.CodigosPostales;
                        foreach (CodigoPostal cpRecibido in cpsRecibidos)
                        {
                            // Three cases for each received code. An unknown code is inserted
                            // under this municipality. A code stored under another municipality is
                            // deleted and inserted again here, so a number belongs to one
                            // municipality at a time. A code already stored here only gets the
                            // stored ID copied onto the received object, with no write.
                            CodigoPostal cpExistente = cpsBd.FirstOrDefault(x => x.CPostal == cpRecibido.CPostal);
                            if (cpExistente == null)
                            {
                                cpRecibido.MunicipioID = item.ID;
                                SaveItem(cpRecibido);
                            }
                            else if (cpExistente.MunicipioID != item.ID)
                            {
                                me.Delete(cpExistente);
                                cpRecibido.MunicipioID = item.ID;
                                SaveItem(cpRecibido);
                            }
                            else
                            {
                                cpRecibido.MunicipioID = cpExistente.MunicipioID;
                                cpRecibido.ID = cpExistente.ID;
                            }
                        }
                        // The second pass removes codes stored for this municipality that the
                        // received list no longer has. Example: stored 28001 under 5 and 28002
                        // under 7, with {28002, 28003} received for 5. Then 28002 moves from 7 to
                        // 5, 28003 is inserted, and 28001 is deleted here.
                        foreach (CodigoPostal cpExistente in cpsBd.Where(x => x.MunicipioID == item.ID))
                        {
                            if (cpsRecibidos.All(x => x.CPostal != cpExistente.CPostal))
                            {
                                me.Delete(cpExistente);
                            }
                        }

                    }
                    if (txn)
                        me.Commit();

                }
                catch
                {
                    if (txn)
                        me.Rollback();
                    throw; // rethrow original exception
                }
                return res;
            }
        }

        /// <summary>
        /// Empties Municipio, CodigoPostal and Info in that order inside one optional transaction;
        /// MuniCat and Favorite rows are left as they are.
        /// </summary>
        public static void DeleteMunicipios(bool txn)
        {
            lock (locker)
            {
                if (txn)
                    me.BeginTransaction();
                try
                {
                    ClearTable<Municipio>();
                    DeleteCodigosPostales(false);
                    DeleteAllInfos(false);  //es necesario porque desde la versión alfa se eliminaba a pelo un municipio cuando iba cambiando entre localidades del mismo CP. Y a veces quedaban registros "fantasma" en Info. Así nos aseguramos, sea cual sea el método que utilicemos para borrar municipios, de que las noticias se van también. 
                    if (txn)
                        me.Commit();
                }
                catch
                {
                    if (txn)
                        me.Rollback();
                    throw; // rethrow original exception
                }
            }
        }

        public static int DeleteMunicipio(int id, bool txn)
        {
            // Only the ID matters, since the overload below finds related rows by municipality ID
            // and Delete matches on the primary key.
            return DeleteMunicipio(new Municipio() { ID = id }, txn);
        }

        /// <summary>
        /// Removes dependants before the municipality itself: its postal codes, its notices through
        /// DeleteInfo without a nested transaction, and its MuniCat rows. Favorite rows are not
        /// touched. Returns only the count from deleting the municipality row, 0 if it was not
        /// stored.
        /// </summary>
        public static int DeleteMunicipio(Municipio muni, bool txn)
        {
            lock (locker)
            {
                int numElems = 0;
                if (txn)
                    me.BeginTransaction();
                try
                {
                    // Each getter returns a materialised list, so deleting rows while iterating
                    // does not disturb the loop.
                    foreach (var item in GetCodigosPostalesDeMunicipio(muni.ID)) //CodigoPostal deleting
                    {
                        me.Delete(item);
                    }
                    foreach (var item in GetInfosPorMunicipio(muni.ID)) //Info deleting
                    {
                        DeleteInfo(item, false);
                    }
                    foreach (var item in GetMuniCatPorMunicipio(muni.ID)) //MuniCat deleting
                    {
                        me.Delete(item);
                    }
                    //Municipio deleting
                    numElems = me.Delete(muni);
                    if (txn)
                        me.Commit();
                }
                catch
                {
                    if (txn)
                        me.Rollback();
                    throw; // rethrow original exception
                }

                return numElems;
            }
        }



        /************
        * Info
        ************/

        public static Info GetInfo(int id)
        {
            Info info = null;
            lock (locker)
            {
                info = me.Table<Info>().Where(s => s.ID == id).FirstOrDefault();
            }

            return info;
        }

        public static IEnumerable<Info> GetInfosPorMuniTipoInfo(int muniId, sbyte tipoInfo)
        {
            lock (locker)
            {
                // Exact match on municipality and TipoInfo, in no set order.
                return me.Table<Info>().Where(i => (i.MunicipioID == muniId) && (i.TipoInfo == tipoInfo)).ToList();
            }
        }

        /// <summary>
        /// Gives the newest notice of the pharmacy category, then the other TipoInfo 1 notices,
        /// newest first. Association and commerce notices are kept only when SubcategoriaID is
        /// above 0 and notif holds it between '#' marks. So notif '#4#12#' lets subcategory 12
        /// through via LIKE '%#12#%', but not 1 or 2.
        /// </summary>
        public static IEnumerable<Info> GetInfoMisarexPorMuni(int muniId, string notif)
        {
            lock (locker)
            {
                // The pharmacy branch sits in its own subquery so that its ORDER BY and LIMIT 1
                // apply to that branch alone, before UNION ALL adds the second branch.
                var queryI =
                    "SELECT * FROM (SELECT Info.* FROM Info WHERE Info.MunicipioID = ? " +
                        "and Info.TipoInfo = 1" +
                        " AND Info.CategoriaID = " + Constants.IdCatBandoFarmacias.ToString() +
                        " ORDER BY Fecha DESC LIMIT 1) " +
                   "UNION ALL " +
                    "SELECT * FROM (SELECT Info.* FROM Info WHERE Info.MunicipioID = ? " +
                        "AND Info.TipoInfo = 1" +
                        " AND Info.CategoriaID <> " + Constants.IdCatBandoFarmacias.ToString() +
                        " AND ((Info.CategoriaID <> " + Constants.IdCatBandoAsociacion.ToString() + " AND Info.CategoriaID <> " + Constants.IdCatBandoComercio.ToString() +
                        ") OR " +
                        " ((Info.CategoriaID = " + Constants.IdCatBandoAsociacion.ToString() + " OR Info.CategoriaID = " + Constants.IdCatBandoComercio.ToString() + ")" +
                        " AND " +
                        " Info.SubcategoriaID > 0" +
                        " AND " +
                        "?" + " LIKE " + "'%#' || Info.SubcategoriaID || '#%'" +
                        ")" +
                        ")" +
                        "  ORDER BY Fecha DESC)";
                // The arguments follow the order of the ? marks: muniId, muniId, notif. The Take
                // applies to the combined list, so the single 106 row comes first.
                return me.Query<Info>(queryI, muniId, muniId, notif).Take(Constants.NUM_TO_MOSTRAR);
            }
        }

        /// <summary>
        /// Returns notices of this municipality that some Favorite row references, oldest Fecha
        /// first. A notice referenced by several Favorite rows still appears once, because IN only
        /// tests membership.
        /// </summary>
        public static IEnumerable<Info> GetInfosFavoritasPorMuni(int muniId)
        {
            lock (locker)
            {
                var queryI = "SELECT Info.* FROM Info WHERE Info.MunicipioID = ? " +
                    "AND Info.ID IN (SELECT InfoID FROM Favorite) ORDER BY Info.Fecha";
                return me.Query<Info>(queryI, muniId);
            }
        }

        public static IEnumerable<Info> GetInfosPorMuniCat(int muniId, int catId)
        {
            lock (locker)
            {
                // Filters on CategoriaID only, not TipoInfo; DeleteCategoria uses it to find the
                // notices of one municipality and category.
                return me.Table<Info>().Where(i => (i.MunicipioID == muniId) && (i.CategoriaID == catId)).ToList();
            }
        }

        /// <summary>
        /// Collects upcoming agenda events of the municipality. An event qualifies if its start or
        /// its end date is today or later, and it is sorted by the date that qualified. DATE('now')
        /// is the UTC date in SQLite.
        /// </summary>
        public static IEnumerable<Info> GetInfoAgendaPorMuni(int muniId, string notif)
        {
            lock (locker)
            {
                // An event with both dates ahead yields two rows with different FechaSort, which
                // DISTINCT and UNION do not merge. An event already started but not yet ended
                // yields only its end-date row.
                var query =
                    "SELECT DISTINCT * FROM ( " +
                        "SELECT Info.FechaEvento AS FechaSort, Info.* FROM Info WHERE Info.MunicipioID = ? " +
                            "and Info.TipoInfo = ?" +
                            " AND Info.FechaEvento >= DATE('now') " +
                    "UNION " +
                        "SELECT Info.FechaEventoFin AS FechaSort, Info.* FROM Info WHERE Info.MunicipioID = ? " +
                            "and Info.TipoInfo = ?" +
                            " AND Info.FechaEventoFin >= DATE('now') " +
                    ")" +
                    " ORDER BY FechaSort ";
                // The agenda's TipoInfo is passed for both branches.
                IEnumerable<Info> preItems = me.Query<Info>(query, muniId, Constants.IdCatAgenda, muniId, Constants.IdCatAgenda);

                // GroupBy keeps groups in order of first appearance, so taking the first row per
                // ID leaves each event at its earliest qualifying date: one starting in 2 days and
                // ending in 5 sorts at its start. Association and commerce agenda items pass only
                // with a positive SubcategoriaID listed in notif as '#id#'; all others pass. Take
                // counts only items that survive this filter.
                IEnumerable<Info> items =
                     preItems.GroupBy(x => x.ID)
                     .Select(x => x.First())
                     .Where(
                                     i =>
                                     {
                                         if (i.CategoriaID == Constants.IdCatAgendaAsociaciones || i.CategoriaID == Constants.IdCatAgendaComercios)
                                         {
                                             if ((i.CategoriaID == Constants.IdCatAgendaAsociaciones || i.CategoriaID == Constants.IdCatAgendaComercios) && i.SubcategoriaID > 0)
                                                 return notif.Contains("#" + i.SubcategoriaID.ToString() + "#");
                                             else
                                                 return false;
                                         }
                                         else
                                             return true;
                                     }
                     )
                     .Take(Constants.NUM_TO_MOSTRAR);

                // The filter and Take run when the caller enumerates, after the lock is released;
                // they work on the list Query already returned, so the connection is not touched
                // then.
                return items;
            }
        }

        /// <summary>
        /// Lists past agenda events, those whose start date is before today's UTC date, newest
        /// start first. It uses the same subscription filter as the upcoming list, but no grouping
        /// and no limit. An event that began earlier and ends later appears both here and in
        /// GetInfoAgendaPorMuni.
        /// </summary>
        public static IEnumerable<Info> GetInfoAgendaOldPorMuni(int muniId, string notif)
        {
            lock (locker)
            {
                var query =
                    " SELECT * FROM Info WHERE MunicipioID = ? " +
                        "and TipoInfo = ?" +
                        " AND FechaEvento < DATE('now') " +
                        " ORDER BY FechaEvento DESC ";

                IEnumerable<Info> preItems = me.Query<Info>(query, muniId, Constants.IdCatAgenda);

                IEnumerable<Info> items =
                     preItems
                     .Where(
                                     i =>
                                     {
                                         if (i.CategoriaID == Constants.IdCatAgendaAsociaciones || i.CategoriaID == Constants.IdCatAgendaComercios)
                                         {
                                             if ((i.CategoriaID == Constants.IdCatAgendaAsociaciones || i.CategoriaID == Constants.IdCatAgendaComercios) && i.SubcategoriaID > 0)
                                                 return notif.Contains("#" + i.SubcategoriaID.ToString() + "#");
                                             else
                                                 return false;
                                         }
                                         else
                                             return true;
                                     }
                     );

                return items;
            }
        }

        public static IEnumerable<Info> GetInfosPorMuniAsoc(int muniId, int infoId)
        {
            lock (locker)
            {
                // Matches infoId against SubcategoriaID, not against ID; newest Fecha first.
                return me.Table<Info>().Where(i => (i.MunicipioID == muniId) && (i.SubcategoriaID == infoId)).OrderByDescending(x => x.Fecha).ToList();
            }
        }

        public static IEnumerable<Info> GetInfoNoticiasPorMuni(int muniId)
        {
            lock (locker)
            {
                // The upper bound is the end of today in local time, compared as text with the
                // stored Fecha, so notices dated any time today are included and later ones are
                // left out.
                string hoy = DateTime.Now.ToString("yyyy-MM-dd") + "T23:59:59";
                var queryI =
                    "SELECT Info.* FROM Info WHERE Info.MunicipioID = ? " +
                        "AND Info.TipoInfo = ?" +
                        " AND Info.Fecha <= ? " +
                        " ORDER BY Info.Fecha DESC";
                // The news' TipoInfo is passed. The query returns at most the 20 newest notices.
                return me.Query<Info>(queryI, muniId, Constants.IdCatNoticias, hoy).Take(Constants.NUM_TO_MOSTRAR);
            }
        }

        public static IEnumerable<Info> GetInfosPorMunicipio(int muniID)
        {
            lock (locker)
            {
                return me.Table<Info>().Where(i => i.MunicipioID == muniID).ToList();
            }
        }

        public static int GetCountInfosPorMunicipio(int muniID)
        {
            lock (locker)
            {
                var query = string.Format("select count (*) from Info WHERE Info.MunicipioID={0}", muniID);
                return me.CreateCommand(query).ExecuteScalar<int>();
            }
        }

        /// <summary>
        /// Saves or deletes each notice by its TipoInfo. Above 0 it saves the notice; 0 or below
        /// deletes the stored row with the same key. Nested calls pass txn false, so one optional
        /// transaction spans the batch.
        /// </summary>
        public static void SaveInfos(IEnumerable<Info> items, bool respetarLeido, bool txn)
        {
            lock (locker)
            {
                if (txn)
                    me.BeginTransaction();
                try
                {
                    foreach (var item in items)
                    {
                        if (item.TipoInfo > 0)
                            SaveInfo(item, respetarLeido, false);
                        else
                            DeleteInfo(item, false);
                    }
                    if (txn)
                        me.Commit();
                }
                catch
                {
                    if (txn)
                        me.Rollback();
                    throw; // rethrow original exception
                }
            }
        }

        /// <summary>
        /// Inserts without checking for an existing row; with txn true, one failing insert rolls
        /// back the whole batch.
        /// </summary>
        public static void InsertInfos(IEnumerable<Info> items, bool txn)
        {
            lock (locker)
            {
                if (txn)
                    me.BeginTransaction();
                try
                {
                    foreach (var item in items)
                    {
                        me.Insert(item);
                    }
                    if (txn)
                        me.Commit();
                }
                catch
                {
                    if (txn)
                        me.Rollback();
                    throw; // rethrow original exception
                }
            }
        }

        public static int SaveInfo(Info item, bool respetarLeido, bool txn)
        {
            lock (locker)
            {
                int res = 0;
                if (txn)
                    me.BeginTransaction();
                try
                {
                    // Upserts by looking the ID up. With respetarLeido the stored Leido value
                    // overwrites the incoming one, so refreshing a notice the user has read keeps
                    // it read; without it the incoming flag is written. Returns the row count from
                    // Update or Insert.
                    var stored = GetItem<Info>(item.ID);
                    if (stored != null)
                    {
                        if (respetarLeido)
                            item.Leido = stored.Leido;
                        res = me.Update(item);
                    }
                    else
                        res = me.Insert(item);
                    if (txn)
                        me.Commit();
                }
                catch
                {
                    if (txn)
                        me.Rollback();
                    throw; // rethrow original exception
                }

                return res;
            }
        }

        public static int DeleteInfo(Info info, bool txn)
        {
            lock (locker)
            {
                int res = 0;
                if (txn)
                    me.BeginTransaction();
                try
                {
                    // Deletes by primary key and returns the rows removed, 1 or 0; Favorite rows
                    // pointing at the notice stay.
                    res = me.Delete(info);
                    if (txn)
                        me.Commit();
                }
                catch
                {
                    if (txn)
                        me.Rollback();
                    throw; // rethrow original exception
                }
                return res;
            }

        }

        public static void DeleteAllInfos(bool txn)
        {
            lock (locker)
            {
                if (txn)
                    me.BeginTransaction();
                try
                {
                    // Wraps ClearTable so DeleteMunicipios can run it inside its own transaction
                    // by passing false.
                    ClearTable<Info>();
                    if (txn)
                        me.Commit();
                }
                catch
                {
                    if (txn)
                        me.Rollback();
                    throw; // rethrow original exception
                }
            }
        }

        public static void DeleteInfos(IEnumerable<Info> items, bool txn)
        {
            lock (locker)
            {
                if (txn)
                    me.BeginTransaction();
                try
                {
                    // Same as DeleteItems for notices, calling Delete directly rather than
                    // DeleteInfo.
                    foreach (var item in items)
                    {
                        me.Delete(item);
                    }
                    if (txn)
                        me.Commit();
                }
                catch
                {
                    if (txn)
                        me.Rollback();
                    throw; // rethrow original exception
                }
            }
        }

        public static void ClearInfoUnreadCount(int municipioID)
        {
            lock (locker)
            {
                // Marks every notice of the municipality as read, whatever its TipoInfo.
                me.Execute("UPDATE Info SET Leido=1 WHERE MunicipioID=?", municipioID);
            }
        }

        public static int ClearInfoOldUnreadCount()
        {
            lock (locker)
            {
                // Marks unread notices whose Fecha is more than a day before the current UTC time,
                // and returns how many changed. The bound is SQLite date text and is compared as
                // text with the stored dates.
                return me.Execute("UPDATE Info SET Leido=1 WHERE Fecha < datetime('now','-1 day') AND Leido=0");
            }
        }

        public static int GetInfoUnreadCount(int muniID, int tipoInfo)
        {
            lock (locker)
            {
                // Leido=0 is the unread state that the two updates above clear; no match gives 0.
                var query = string.Format("select count (*) FROM Info WHERE Info.MunicipioID={0} AND Info.TipoInfo={1} AND Leido=0", muniID, tipoInfo);
                return me.CreateCommand(query).ExecuteScalar<int>();
            }
        }

        public static void GetInfoCounters(int muniID, int tipoInfo, out int infoCount, out int unreadCount)
        {
            lock (locker)
            {
                // sum(Leido=0) adds 1 for each unread row, because the comparison yields 1 or 0.
                // With no matching rows, count(*) gives 0 and SUM gives NULL, which UnreadCount
                // receives as a nullable.
                var queryI = string.Format("select count (*) AS InfoCount, sum(Leido=0) AS UnreadCount FROM Info WHERE Info.MunicipioID={0} AND Info.TipoInfo={1}", muniID, tipoInfo);
                var res = me.Query<InfoCounters>(queryI);
                // An aggregate without GROUP BY returns one row, so this branch is the usual path
                // and GetValueOrDefault turns a NULL sum into 0.
                if (res.Any())
                {
                    infoCount = res[0].InfoCount;
                    unreadCount = res[0].UnreadCount.GetValueOrDefault();
                }
                else
                {
                    infoCount = 0;
                    unreadCount = 0;
                }
            }
        }

        public static void UpdateIcoCatIDPorCategoriaID(int icoCatID, int categoriaID)
        {
            lock (locker)
            {
                // Sets the icon on every stored notice of one category in a single statement.
                me.Execute("UPDATE Info SET icoCatID=? WHERE CategoriaID=?", icoCatID, categoriaID);
            }
        }

        /**************************
         * CodigoPostal
         **************************/

        public static void DeleteCodigosPostales(bool txn)
        {
            lock (locker)
            {
                if (txn)
                    me.BeginTransaction();
                try
                {
                    // DeleteMunicipios calls this with txn false, so its own transaction covers
                    // the clear.
                    ClearTable<CodigoPostal>();
                    if (txn)
                        me.Commit();
                }
                catch
                {
                    if (txn)
                        me.Rollback();
                    throw; // rethrow original exception
                }
            }
        }
        public static CodigoPostal GetCodigoPostalPorCPostal(int cpostal)
        {
            lock (locker)
            {
                // Returns the first code row with that number, or null; SaveMunicipio keeps each
                // number under one municipality.
                return me.Table<CodigoPostal>().FirstOrDefault(x => x.CPostal == cpostal);
            }
        }

        public static IEnumerable<CodigoPostal> GetCodigosPostalesDeMunicipio(int muniID)
        {
            lock (locker)
            {
                // Returns a materialised list, so DeleteMunicipio can delete its rows while
                // iterating.
                return me.Table<CodigoPostal>().Where(i => i.MunicipioID == muniID).ToList();
            }
        }

        /*******************
         *  PARAMETRO
         *******************/

        public static Parametro GetParametro(int id)
        {
            Parametro param = null;
            lock (locker)
            {
                param = me.Table<Parametro>().Where(s => s.ID == id).FirstOrDefault();
            }
            return param;
        }

        public static Parametro GetParametro(string clave)
        {
            Parametro param = null;
            lock (locker)
            {
                // Looks up by key string. SaveParametro and DeleteParametro rely on this, so Clave
                // rather than ID is a parameter's identity.
                param = me.Table<Parametro>().Where(s => s.Clave == clave).FirstOrDefault();
            }
            return param;
        }

        public static void SaveParametros(IEnumerable<Parametro> items, bool txn)
        {
            lock (locker)
            {
                if (txn)
                    me.BeginTransaction();
                try
                {
                    foreach (var item in items)
                    {
                        // SaveParametro takes no txn flag, so the optional transaction here is the
                        // only one around the batch.
                        SaveParametro(item);
                    }
                    if (txn)
                        me.Commit();
                }
                catch
                {
                    if (txn)
                        me.Rollback();
                    throw; // rethrow original exception
                }
            }
        }

        public static int SaveParametro(Parametro item)
        {
            lock (locker)
            {
                int res = 0;
                // When the key exists, only Valor is copied onto the stored row and saved, so
                // other fields of item and its own ID are not used. A new key is inserted as
                // given. Returns the row count.
                Parametro persistedParam = GetParametro(item.Clave);
                if (persistedParam != null)
                {
                    persistedParam.Valor = item.Valor;
                    res = me.Update(persistedParam);
                }
                else
                    res = me.Insert(item);

                return res;
            }
        }

        public static int DeleteParametro(string clave)
        {
            lock (locker)
            {
                int res = 0;

                var persistedParam = GetParametro(clave);
                // Nothing is deleted and 0 is returned when the key is absent.
                if (persistedParam != null)
                    res = me.Delete(persistedParam);

                return res;
            }
        }

        /***********
         * Categoria
         ***********/

        public static Categoria GetCategoria(string lng, int id2)
        {
            Categoria cat = null;
            lock (locker)
            {
                // Categories are looked up by language plus ID2. ID2 is also what
                // MuniCat.CategoriaID and CatPadreID2 refer to, so that pair identifies a category
                // here.
                cat = me.Table<Categoria>().Where(s => s.Idioma == lng && s.ID2 == id2).FirstOrDefault();
            }

            return cat;
        }

        public static CategoriaInfo GetCategoriaInfo(string lng, int id2, int muniID)
        {
            lock (locker)
            {
                // The LEFT JOIN keeps the category when the municipality has no MuniCat row, and
                // the CASE expressions then fill in defaults: the base name, counts 0, Color NULL,
                // Orden 0 and Activo 1. With a MuniCat row, its name, counts, color, order and
                // active flag replace them.
                var queryC =
                    "SELECT " +
                        "cat.ID, cat.ID2, cat.Idioma, " +
                        "CASE WHEN MuniCat.Nombre IS NOT NULL THEN MuniCat.Nombre ELSE cat.Nombre END AS Nombre, " +
                        "cat.IcoID, cat.TipoInfo, cat.CatPadreID2, cat.NumHijos, " +
                        "CASE WHEN MuniCat.InfoCount IS NOT NULL THEN MuniCat.InfoCount ELSE 0 END AS InfoCount, " +
                        "CASE WHEN MuniCat.UnreadCount IS NOT NULL THEN MuniCat.UnreadCount ELSE 0 END AS UnreadCount, " +
                        "CASE WHEN MuniCat.InfoCountInCat IS NOT NULL THEN MuniCat.InfoCountInCat ELSE 0 END AS InfoCountInCat, " +
                        "CASE WHEN MuniCat.Color IS NOT NULL THEN MuniCat.Color ELSE NULL END AS Color, " +
                        "CASE WHEN MuniCat.Orden IS NOT NULL THEN MuniCat.Orden ELSE 0 END AS Orden, " +
                        "CASE WHEN MuniCat.Activo IS NOT NULL THEN MuniCat.Activo ELSE 1 END AS Activo " +
                    "FROM Categoria cat " +
                    "LEFT JOIN MuniCat ON cat.ID2 = MuniCat.CategoriaID AND MuniCat.MunicipioID = " + muniID.ToString() +
                    " WHERE cat.Idioma = ?" +
                    " AND cat.ID2 = " + id2.ToString()
                    ;
                // Returns null when no category matches the language and ID2.
                return me.Query<CategoriaInfo>(queryC, lng).FirstOrDefault<CategoriaInfo>();
            }
        }

        public static IEnumerable<Categoria> GetListaCategoriasPorCategoriaPadre(string lng, int catPadreID2)
        {
            // The query runs inside the lock, so callers enumerate a list, not the shared connection.
            IEnumerable<Categoria> items;
            lock (locker)
            {
                items =
                    me.Table<Categoria>().Where(x => x.Idioma == lng && x.CatPadreID2 == catPadreID2).ToList();
            }

            return items;
        }

        public static IEnumerable<CategoriaInfo> GetListaCategoriasInfoPorCategoriaPadre(string lng, int catPadreID2, int muniID)
        {
            lock (locker)
            {
                // Top-level categories, those with catPadreID2 0, take name, color, order and
                // active flag from the municipality's MuniCat row, as in GetCategoriaInfo.
                // Children keep their stored row and take only the three counts, with Color NULL,
                // Orden 0 and Activo 1 fixed.
                if (catPadreID2 == 0)
                {
                    var queryC =
                        "SELECT " +
                            "cat.ID, cat.ID2, cat.Idioma, " +
                            "CASE WHEN MuniCat.Nombre IS NOT NULL THEN MuniCat.Nombre ELSE cat.Nombre END AS Nombre, " +
                            "cat.IcoID, cat.TipoInfo, cat.CatPadreID2, cat.NumHijos, " +
                            "CASE WHEN MuniCat.InfoCount IS NOT NULL THEN MuniCat.InfoCount ELSE 0 END AS InfoCount, " +
                            "CASE WHEN MuniCat.UnreadCount IS NOT NULL THEN MuniCat.UnreadCount ELSE 0 END AS UnreadCount, " +
                            "CASE WHEN MuniCat.InfoCountInCat IS NOT NULL THEN MuniCat.InfoCountInCat ELSE 0 END AS InfoCountInCat, " +
                            "CASE WHEN MuniCat.Color IS NOT NULL THEN MuniCat.Color ELSE NULL END AS Color, " +
                            "CASE WHEN MuniCat.Orden IS NOT NULL THEN MuniCat.Orden ELSE 0 END AS Orden, " +
                            "CASE WHEN MuniCat.Activo IS NOT NULL THEN MuniCat.Activo ELSE 1 END AS Activo " +
                        "FROM Categoria cat " +
                        "LEFT JOIN MuniCat ON cat.ID2 = MuniCat.CategoriaID AND MuniCat.MunicipioID = " + muniID.ToString() +
                        " WHERE cat.Idioma = ? AND cat.CatPadreID2 = " + catPadreID2.ToString()
                        ;

                    return me.Query<CategoriaInfo>(queryC, lng);
                }
                else
                {
                    var queryC =
                        "SELECT Categoria.*," +
                            "CASE WHEN MuniCat.InfoCount IS NOT NULL THEN MuniCat.InfoCount ELSE 0 END AS InfoCount, " +
                            "CASE WHEN MuniCat.UnreadCount IS NOT NULL THEN MuniCat.UnreadCount ELSE 0 END AS UnreadCount, " +
                            "CASE WHEN MuniCat.InfoCountInCat IS NOT NULL THEN MuniCat.InfoCountInCat ELSE 0 END AS InfoCountInCat, " +
                            "NULL AS Color, " +
                            "0 Orden, " +
                            "1 AS Activo " +
                        "FROM Categoria " +
                        "LEFT JOIN MuniCat ON Categoria.ID2 = MuniCat.CategoriaID AND MuniCat.MunicipioID = " + muniID.ToString() +
                        " WHERE Categoria.Idioma = ?" +
                        " AND Categoria.CatPadreID2 = " + catPadreID2.ToString()
                        ;
                    return me.Query<CategoriaInfo>(queryC, lng);
                }
            }
        }

        public static void InsertCategorias(IEnumerable<Categoria> items, bool txn)
        {
            lock (locker)
            {
                if (txn)
                    me.BeginTransaction();
                try
                {
                    foreach (var item in items)
                    {
                        // Each top-level category's TipoInfo is its ID2 narrowed to sbyte, which
                        // holds -128 to 127; the default unchecked cast wraps larger values, so
                        // 200 becomes -56. NumHijos is set from the children received.
                        item.TipoInfo = (sbyte)item.ID2;
                        item.NumHijos = item.CatHijas.Count;
                        InsertCategoria(item, false);
                    }
                    if (txn)
                        me.Commit();
                }
                catch
                {
                    if (txn)
                        me.Rollback();
                    throw; // rethrow original exception
                }
            }
        }
        public static int InsertCategoria(Categoria item, bool txn)
        {
            lock (locker)
            {
                int res = 0;
                if (txn)
                    me.BeginTransaction();
                try
                {
                    // Inserts the category, then each child depth-first. Children inherit the
                    // language and TipoInfo, and point to the parent through CatPadreID2 set to
                    // the parent's ID2. The result is that of the last insert made, not a total,
                    // and CatHijas must be non-null at every level.
                    res = me.Insert(item);
                    foreach (var hija in item.CatHijas)
                    {
                        hija.Idioma = item.Idioma;
                        hija.CatPadreID2 = item.ID2;
                        hija.TipoInfo = item.TipoInfo;
                        hija.NumHijos = hija.CatHijas.Count;
                        res = InsertCategoria(hija, false);
                    }

                    if (txn)
                        me.Commit();
                }
                catch
                {
                    if (txn)
                        me.Rollback();
                    throw; // rethrow original exception
                }
                return res;
            }
        }

        public static void UpdateCategorias(IEnumerable<Categoria> items, bool txn)
        {
            lock (locker)
            {
                if (txn)
                    me.BeginTransaction();
                try
                {
                    foreach (var item in items)
                    {
                        // Each category is upserted on its own; children in CatHijas are not
                        // visited.
                        UpdateCategoria(item, false);
                    }
                    if (txn)
                        me.Commit();
                }
                catch
                {
                    if (txn)
                        me.Rollback();
                    throw; // rethrow original exception
                }
            }
        }

        public static int UpdateCategoria(Categoria item, bool txn)
        {
            lock (locker)
            {
                int res = 0;
                if (txn)
                    me.BeginTransaction();
                try
                {
                    // Existence is checked by language and ID2 and Update writes by primary key, so
                    // the stored ID is carried over, with the icon and child count the server lacks.
                    Categoria stored = GetCategoria(item.Idioma, item.ID2);
                    if (stored != null)
                    {
                        item.ID = stored.ID;
                        if (item.IcoID == 0)
                            item.IcoID = stored.IcoID;
                        if (item.NumHijos == 0)
                            item.NumHijos = stored.NumHijos;
                        res = me.Update(item);
                    }
                    else
                        res = me.Insert(item);
                    if (txn)
                        me.Commit();
                }
                catch
                {
                    if (txn)
                        me.Rollback();
                    throw; // rethrow original exception
                }
                return res;
            }
        }

        public static int DeleteCategoria(int id, bool txn)
        {
            // The stored row brings Idioma and ID2, which find the children, overrides and notices.
            lock (locker)
            {
                return DeleteCategoria(me.Find<Categoria>(id) ?? new Categoria() { ID = id }, txn);
            }
        }

        public static int DeleteCategoria(Categoria cat, bool txn)
        {
            lock (locker)
            {
                int res = 0;
                if (txn)
                    me.BeginTransaction();
                try
                {
                    // Deletes bottom-up. First the children found by language and parent ID2,
                    // recursively. Then, for each MuniCat row of this ID2, that municipality's
                    // notices in the category and the row itself. Last, the category row, whose
                    // count is returned.
                    foreach (Categoria item in GetListaCategoriasPorCategoriaPadre(cat.Idioma, cat.ID2))
                    {
                        DeleteCategoria(item, false);
                    }
                    // MuniCat rows are matched by ID2 alone, without the language, so a category
                    // deleted in one language also loses the overrides and notices under that ID2.
                    foreach (var catMuni in GetMuniCatPorCategoria(cat.ID2))
                    {
                        foreach (Info info in GetInfosPorMuniCat(catMuni.MunicipioID, catMuni.CategoriaID))
                        {
                            DeleteInfo(info, false);
                        }
                        me.Delete(catMuni);
                    }
                    res = me.Delete(cat);

                    if (txn)
                        me.Commit();
                }
                catch
                {
                    if (txn)
                        me.Rollback();
                    throw; // rethrow original exception
                }
                return res;
            }
        }

        /**************
         * MuniCat
         **************/

        public static MuniCat GetMuniCat(int muniId, int catId)
        {
            MuniCat mu = null;
            lock (locker)
            {
                // Returns null when the municipality has no override row for that category.
                mu = me.Table<MuniCat>().Where(s => s.MunicipioID == muniId && s.CategoriaID == catId).FirstOrDefault();
            }
            return mu;
        }

        public static List<MuniCat> GetMuniCatPorMunicipio(int muniId)
        {
            List<MuniCat> res = null;
            lock (locker)
            {
                // Returns a materialised list; DeleteMunicipio deletes its rows while iterating.
                res = me.Table<MuniCat>().Where(x => x.MunicipioID == muniId).ToList();
            }
            return res;
        }

        public static List<MuniCat> GetMuniCatPorCategoria(int catId)
        {
            List<MuniCat> res = null;
            lock (locker)
            {
                // Filters by category ID2 across every municipality.
                res = me.Table<MuniCat>().Where(x => x.CategoriaID == catId).ToList();
            }
            return res;
        }

        /**************
         * Favorite
         **************/

        public static int DeleteFavorite(int id)
        {
            lock (locker)
            {
                // Deletes by primary key through a stub that carries only the ID, and returns the
                // rows removed, 1 or 0.
                return me.Delete(new Favorite() { ID = id });
            }
        }
    }

}
