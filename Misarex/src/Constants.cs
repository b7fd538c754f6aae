using System;
using Android.App;
using Android.Locations;
using Android.Net;
using Misarex.BL;
using Misarex.BL.Managers;
using Misarex.DAL;
using Misarex.SAL;
using Environment = Android.OS.Environment;

namespace Misarex
{
    public class Constants
    {
        #region Variables y Valores Constantes Básicas
        public const string CurLang = "es";   // Default = es
        public const string NewsBaseUrl = "news.google.com";
        public const string NewsUrl = "http://news.google.com/news?q=mobile%20world%20congress&output=rss";
        public const string TwitterUrl = "http://search.twitter.com/search.atom?q=%40mobileworldlive&show-user=true&rpp=30&result-type=recent";

        public const string UrlHost = "http://www.app-host.example";
        public const string EmailContacto = "contacto@app-host.example";

        /// <summary>
        /// A const, so switching sites needs a rebuild.
        /// </summary>
        public const bool TestActivo = false; // Set to false to use Production Site

        /// <summary>
        /// Only chosen when TestActivo is true; the emulator reaches the host machine through this
        /// gateway address.
        /// </summary>
        public const string UrlHost_test = "http://10.0.2.2:50397/"; // Cuando se depura con Emulator el gateway que utiliza el emulador para acceder al Host es 10.0.2.2
        public const string EmailContacto_test = "test@app-host.example";

        // Time-out del servicio Online
        public const int TimeoutOnline = 10000;

        // Tiempo de timeout cuando estamos offline
        public const int TimeoutOffline = 100000;

        public const int TimeoutPing = 5000;

        // Tiempo de timeout de SendIncid
        public const int TimeoutSendIncid = 20000;

        // Versión del protocolo que implementa la app
        public const int proto = 1;

        // Número mínimo de items que se recuperan de la bd y presentan en ListView
        public const int NUM_TO_MOSTRAR = 20;
        #endregion

        /// <summary>
        /// Static but not readonly, so any code can move this window; StartDateMin to EndDateMax
        /// spans four days ending just before midnight.
        /// </summary>
        public static DateTime StartDateMin = new DateTime(2012, 02, 27, 0, 0, 0);
        public static DateTime EndDateMax = new DateTime(2012, 03, 01, 23, 59, 59);

        #region Colores para personalización
        /// <summary>
        /// Both colour tables hold the same 13 entries in the same order, e.g. "#ffb608" is
        /// 16758280 (0xFFB608), so an edit to one must be mirrored in the other.
        /// </summary>
        public static string[] sColoresContactos = {
                                                     "#ffb608","#f08200","#ff6e1e","#fe4138","#e80846","#e91b75","#e03aad","#73267a","#693ab7","#2028a7","#005aba","#0096da","#78bdcf"
                                                   };

        /// <summary>
        /// Plain RGB values with no alpha byte.
        /// </summary>
        public static int[] iColoresContactos = {
                                                  16758280,15761920,16739870,16662840,15206470,15276917,14695085,7546490,6896311,2107559,23226,38618,7912911 };

        /// <summary>
        /// Thirteen entries, the same count as the colour tables, with 0 appearing twice.
        /// </summary>
        public static int[] iCatOrdenDef = { 0,  1,  2,  3,  4,  7,  8,  9,  10,  11,   5,  6, 0 };

        #endregion

        public const string PARAM_LAST_UPDATED = "lastUpd";
        public const string PARAM_LAST_UPDATED_PARAMS = "lastUpdParams";

        public const string PARAM_LAST_MUNI = "LastMuni";

        public const string PARAM_ANDROID_UPD_ON_BOOT = "AndroidUpdOnBoot";
        public const string PARAM_ANDROID_LAST_VERSION = "AndroidLastVersion";
        public const string PARAM_IOS_LAST_VERSION = "IOSLastVersion";

        public const string PrefsEarliestUpdateKey = "EarliestUpdate";

        /// <summary>
        /// Ids are separated by '#'.
        /// </summary>
        public const string PrefDefValueNotifyMunis = "-1#-2#-3#-4#-5#-8";

        public const string PrefsLastVersion = "SEEDDATA_APP_VERSION";

        /// <summary>
        /// A yyyyMMddHHmmss stamp for year 1, month 1, day 1, so any server date is later.
        /// </summary>
        public const string PARAM_LAST_UPDATED_DEF_VALUE = "00010101000000";
        public const string PARAM_ANDROID_UPD_ON_BOOT_DEF_VALUE = "0";

        // La espera inicial será de 3 segundos (tiempo de show de un popup de aviso)
        public const int DEFAULT_RETRY_AVISO_MS = 3000;
        // Tiempo máximo de espera 3 horas
        public const int MAX_RETRY_AVISO_MS = 3600000 * 3;
        // Multiplicador del tiempo de espera
        public const int SALTO_RETRY_AVISO = 2;

        public const int IdCatMisarex      = 1;   // Categorías Nivel 1 (Se muestran en Inicio)
        public const int IdCatAgenda      = 2;
        public const int IdCatContactos   = 3;
        public const int IdCatGuiaComercial = 4;
        public const int IdCatNoticias    = 5;
        public const int IdCatVivienda    = 6;
        public const int IdCatEmpleo      = 7;
        public const int IdCatMascotas    = 8;
        public const int IdCatRutas       = 9;
        public const int IdCatAsociaciones = 10;
        public const int IdCatIncidencias = 11;

        /// <summary>
        /// The hundreds digit equals the parent category id, e.g. 101-106 belong to IdCatMisarex = 1
        /// and 901-902 to IdCatRutas = 9.
        /// </summary>
        public const int IdCatBandoGeneral   = 101;    // Categorías Nivel 2 (Misarex) IdCatPad = 1;
        public const int IdCatBandoPolicia   = 102;    
        public const int IdCatBandoDefuncion = 103;
        public const int IdCatBandoAsociacion = 104;
        public const int IdCatBandoComercio  = 105; 
        public const int IdCatBandoFarmacias = 106; 

        public const int IdCatAgendaAyuntamiento = 201;    // Categorías Nivel 2 (Agendas) IdCatPad = 2;
        public const int IdCatAgendaTributos     = 202; 
        public const int IdCatAgendaAsociaciones = 203; 
        public const int IdCatAgendaFiestas      = 204; 
        public const int IdCatAgendaCultura      = 205; 
        public const int IdCatAgendaComercios    = 206; 
        public const int IdCatAgendaDeportes     = 207; 

        public const int IdCatRutasDificultad    = 901; // Categorías Nivel 2 (Rutas) IdCatPad = 9;
        public const int IdCatRutasTipo          = 902; 

        // Códigos excepción conexión
        public const string PING_FAILED = "PingFailed";
        public const string TIMEOUT = "Timeout";

        public const string PerfilIncid = "PerfilIncid9";   // A cada municipio en Producción se le crea un perfil de incidencias propio para las notificaciones incidencias

        /// <summary>
        /// Constructor mínimo para poder crear un objeto Constants()
        /// </summary>
        public Constants()
        {}

        public const int ANCHO_IMG_MASCOTA = 155;   // Ancho y Altura mínimo de imagen a enviar para cada Mascota
      
        public static string[] SelectPhotoOrCamera_items = { "Tomar Foto con Cámara", "Cancelar" };
    }

    public class UpdateFinishedEventArgs : EventArgs
    {
        public bool Success { get; set; }
        public UpdateType UpdateType { get; set; }
        public int CPostal { get; set; }
        public bool ShowMensaje { get; set; }
        public string UpdateSource { get; set; }

        /// <summary>
        /// CPostal 0, ShowMensaje false and an empty UpdateSource are the defaults until a caller
        /// sets them.
        /// </summary>
        public UpdateFinishedEventArgs(UpdateType updateType, bool success)
            : base()
        {
            this.UpdateType = updateType;
            this.Success = success;
            this.CPostal = 0;
            this.ShowMensaje = false;
            this.UpdateSource = "";
        }
    }

    public class ListadoIncidResult
    {
        public bool Success { get; set; }
        public string MsgError { get; set; }
        public System.Collections.Generic.List<Incidencia> incidencias { get; set; }

        /// <summary>
        /// Starts empty and unsuccessful, so callers read a failure unless Success is set.
        /// </summary>
        public ListadoIncidResult()
        {
            this.incidencias = new System.Collections.Generic.List<Incidencia>();
            this.MsgError = "";
            this.Success = false;
        }
    }

    public class QueryResult
    {
        public bool Success { get; set; }
        public string Msg { get; set; }

        public QueryResult()
        {}
    }

    public class ExisteCPResult
    {
        public bool Success { get; set; }
        public int CPostal { get; set; }
        public string Poblacion { get; set; }
        public string Provincia { get; set; }
        public string MsgError { get; set; }

        public ExisteCPResult()
        {}
    }
}
