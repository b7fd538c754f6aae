/*
 * Constants for the Android app: a run-once key, intent action strings and category ids, most of
 * them taken from Misarex.Constants and exposed under two names each. The bando, agenda and
 * TipoInfo ids feed category checks elsewhere, while the action strings tie notifications to the
 * intent filters that receive them.
 */
namespace Misarex.Droid
{
	/// <summary>
	/// Any intent filter matching these actions must use exactly the same strings.
	/// </summary>
	public class Constants
	{
		public const string SP_KEY_RUN_ONCE = "SP_KEY_RUN_ONCE";
		
		//INTENTS NOTIFICHAT AIXE RETORNAT
		public const string NEW_MUNICIPIO_ACTION	= "es.misarex.NewMunicipio";
		public const string RETRY_AVISO_ACTION		= "es.misarex.RetryAviso";
		public const string SET_LEIDO_ACTION		= "es.misarex.SetLeido";

		/// <summary>
		/// These copy array references, not contents, so element changes made through either class
		/// are seen by both, while assigning a new array here leaves Misarex.Constants unchanged.
		/// </summary>
		public static int[] iCatOrdenDef = Misarex.Constants.iCatOrdenDef;
		public static string[] sColoresContactos = Misarex.Constants.sColoresContactos;

		// Subcategories of the bandos (1) and of the agenda (2)
		public const int _ID_TIPO_BANDO_AYUNTAIMIENTO = Misarex.Constants.IdCatBandoGeneral;
		public const int _ID_TIPO_BANDO_POLICIA_LOCAL = Misarex.Constants.IdCatBandoPolicia;
		public const int _ID_TIPO_BANDO_DEFUNCION = Misarex.Constants.IdCatBandoDefuncion;
		public const int _ID_TIPO_BANDO_ASOCIACION = Misarex.Constants.IdCatBandoAsociacion;
		public const int _ID_TIPO_BANDO_OFERTA_COMERCIO = Misarex.Constants.IdCatBandoComercio;
		public const int _ID_TIPO_BANDO_FARMACIAS_GUARDIA = Misarex.Constants.IdCatBandoFarmacias;
		/// <summary>
		/// The iCatMisarex names repeat the _ID_TIPO_BANDO values above, so both names yield the
		/// same number; being const, the value is copied into calling code when it is compiled.
		/// </summary>
		public const int iCatMisarexAyuntamiento = Misarex.Constants.IdCatBandoGeneral;
		public const int iCatMisarexPolicia = Misarex.Constants.IdCatBandoPolicia;
		public const int iCatMisarexDefuncion = Misarex.Constants.IdCatBandoDefuncion;
		public const int iCatMisarexAsociacion = Misarex.Constants.IdCatBandoAsociacion;
		public const int iCatMisarexOferta = Misarex.Constants.IdCatBandoComercio;

		public const int _ID_CATEGORIA_AYUNTAMIENTO = Misarex.Constants.IdCatAgendaAyuntamiento;
		public const int _ID_CATEGORIA_RECAUDACION = Misarex.Constants.IdCatAgendaTributos;
		public const int _ID_CATEGORIA_ASOCIACIONES = Misarex.Constants.IdCatAgendaAsociaciones;
		public const int _ID_CATEGORIA_FIESTAS = Misarex.Constants.IdCatAgendaFiestas;
		public const int _ID_CATEGORIA_CULTURA = Misarex.Constants.IdCatAgendaCultura;
		public const int _ID_CATEGORIA_COMERCIOS = Misarex.Constants.IdCatAgendaComercios;
		public const int _ID_CATEGORIA_DEPORTES = Misarex.Constants.IdCatAgendaDeportes;
		/// <summary>
		/// Short aliases exist only for five agenda categories; cultura and deportes have none, and
		/// recaudacion maps to IdCatAgendaTributos.
		/// </summary>
		public const int iCatAgendaAyuntamiento = Misarex.Constants.IdCatAgendaAyuntamiento;
		public const int iCatAgendaRecaudacion = Misarex.Constants.IdCatAgendaTributos;
		public const int iCatAgendaAsociacion = Misarex.Constants.IdCatAgendaAsociaciones;
		public const int iCatAgendaFiesta = Misarex.Constants.IdCatAgendaFiestas;
		public const int iCatAgendaComercio = Misarex.Constants.IdCatAgendaComercios;

		// Info.TipoInfo values (the root category ids)
		public const sbyte iTipoInfoBando = 1;
		/// <summary>
		/// The ids run from 1 to 11 without gaps, well within the sbyte limit of 127.
		/// </summary>
		public const sbyte iTipoInfoAgenda = 2;
		public const sbyte iTipoInfoRecursos = 3;
		public const sbyte iTipoInfoComercio = 4;
		public const sbyte iTipoInfoNoticia = 5;
		public const sbyte iTipoInfoInmueble = 6;
		public const sbyte iTipoInfoServicios = 7;
		public const sbyte iTipoInfoImagenTemporal = 8;
		public const sbyte iTipoInfoReutilizacion = 9;
		public const sbyte iTipoInfoAsociaciones = 10;
		public const sbyte iTipoInfoCategoria = 11;
	}
}
