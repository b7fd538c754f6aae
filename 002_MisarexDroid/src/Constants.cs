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
	}
}
