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

		public static int[] iCatOrdenDef = Misarex.Constants.iCatOrdenDef;

		// Info.TipoInfo values (the root category ids)
		public const sbyte iTipoInfoBando = 1;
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
