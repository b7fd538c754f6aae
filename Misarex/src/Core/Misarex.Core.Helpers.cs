using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using System.Json;
using System.Linq;
using System.Net.Http;
using System.Net.Mail;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Misarex.BL;
using Misarex.BL.Managers;
using Misarex.DAL;

namespace Misarex.Core
{
	/// <summary>
	/// Funciones comunes auxiliares a utlizar en todos los ámbitos de la APP.
	/// </summary>
	public static class Helpers
	{
		private const int SUNDAY = 1;
		private const int MONDAY = 2;
		private const int TUESDAY = 3;
		private const int WEDNESDAY = 4;
		private const int THURSDAY = 5;
		private const int FRIDAY = 6;
		private const int SATURDAY = 7;
		private const int FirstDayOfWeek = MONDAY;

		#region Notificaciones en el Perfil

		/// <summary>
		/// Comprueba si el perfil está completo para que pueda actualizar.
		/// </summary>
		/// <returns><c>true</c>, if perfil incid was completoed, <c>false</c> otherwise.</returns>
		public static bool PerfilIncidCompleto()
		{
			string perfil = ParametrosManager.GetParametroValue(Constants.PerfilIncid, "");
			string nombre = GetParamValueFromURL(perfil, "nombre");
			string correo = GetParamValueFromURL(perfil, "email");
			string password = GetParamValueFromURL(perfil, "password");
			return (!string.IsNullOrEmpty(nombre) && !string.IsNullOrEmpty(correo) && !string.IsNullOrEmpty(password));
		}
		#endregion

		#region Envío a servidor

		/// <summary>
		/// A usar para controlar que, por ejemplo, no se envíen más de X correos en Y segundos o, si se necesita tiempo de bloqueo,
		/// limita a X correos sin permitir siquiera envío de Y durante Z segundos más.
		/// </summary>
		/// <returns><c>true</c> if the action must not have place, <c>false</c> if ok.</returns>
		public static bool ControlMaxAcciones(string accion, int ventana_minutos, int max_acciones, int bloqueo_minutos)
		{
			if (string.IsNullOrEmpty(accion))
				throw new ApplicationException("Falta accion");

			// State lives in the parameter "Max_<accion>" as "yyyy-MM-dd HH:mm:ss|count"; a count
			// of 0 means blocked since that timestamp.
			string clave = "Max_" + accion;
			// Times are compared as strings; this works only because the fixed year-first,
			// zero-padded 24-hour format sorts the same as chronological order.
			string ahora = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			string param = ParametrosManager.GetParametroValue(clave, "");
			// Si el parámetro no está se añade el primer valor y nos vamos
			if (string.IsNullOrEmpty(param))
			{
				// First call ever: opens a window now with one action and allows it.
				ParametrosManager.UpdateParametro(clave, ahora + "|1");
				return false;
			}
			string strFecha = param.Split('|')[0];
			// Parsing assumes the stored value is well formed; a corrupted parameter makes Parse
			// throw.
			DateTime fecha = DateTime.Parse(strFecha);
			int cont = int.Parse(param.Split('|')[1]);
			// Blocked state: refuse until bloqueo_minutos have passed from the moment the block
			// started, then start a new window counting this action.
			if (cont == 0)
			{
				// No ha resetado el bloqueo
				if (string.Compare(fecha.AddMinutes(bloqueo_minutos).ToString("yyyy-MM-dd HH:mm:ss"), ahora) > 0)
					return true;
				// Ha pasado el tiempo para correr. Resetar el bloqueo
				param = ahora + "|1";
				ParametrosManager.UpdateParametro(clave, param);
				return false;
			}
			// Inside the window. Example: ventana 10, max 3 — calls at 0, 1 and 2 minutes pass
			// with counts 1..3, the fourth within 10 minutes sets the block.
			if (string.Compare(fecha.AddMinutes(ventana_minutos).ToString("yyyy-MM-dd HH:mm:ss"), ahora) > 0)
			{
				// Aún no ha pasado la ventana de tiempo
				if (cont >= max_acciones)
				{
					// Ha llegado al máximo y se activa el bloqueo. No avisa, no hay que llevarle la contra al ataque
					param = ahora + "|0";
					ParametrosManager.UpdateParametro(clave, param);
					return true;
				}
				// No ha llegado al máximo de acciones antes de que pase el tiempo. Aviso
				param = strFecha + "|" + (cont + 1).ToString();
				ParametrosManager.UpdateParametro(clave, param);
				return false;
			}
			// Resetar los valores
			param = ahora + "|1";
			ParametrosManager.UpdateParametro(clave, param);
			return false;
		}

		#endregion

		#region Funciones de fecha

		/// <summary>
		/// Devuelve la dirección del servidor.
		/// </summary>
		/// <returns>The host.</returns>
		public static string GetHost()
		{
			// The setting MISAREX_HOST points the app at another server (a test server on this machine)
			return Environment.GetEnvironmentVariable("MISAREX_HOST") ?? "http://www.avisos-municipales.example";
		}

		/// <summary>
		/// The geocoding service's URL: the setting MISAREX_GEOCODING_HOST puts another host in place of the given one.
		/// </summary>
		public static string GetGeocodingUrl(string url)
		{
			string host = Environment.GetEnvironmentVariable("MISAREX_GEOCODING_HOST");
			return host == null ? url : host + url.Substring(url.IndexOf("/maps/"));
		}

		/// <summary>
		/// Obtiene la fecha/hora del dispositivo, ajustado a hora de la España peninsular (no Canarias)
		/// </summary>
		public static DateTime GetCurrentLocalDateTime()
		{
			return ToLocalTimeX(DateTime.UtcNow);
		}

		/// <summary>
		/// Converts to local time. Sólo vale para la Península, con lo que estamos usando es para fijar la hora fija de España que nos indican en varias función, por lo que no afecta.
		/// </summary>
		/// <returns>The to localtimex.</returns>
		/// <param name="dateTime">Date time.</param>
		public static DateTime ToLocalTimeX(DateTime dateTime)
		{
			// Añadirle el offset que diga el sistema en la configuración de la TimeZone nativa
			TimeZoneInfo tzi = System.TimeZoneInfo.Local;
			// Adds one hour whenever the current moment is in daylight saving, which assumes a
			// one-hour shift; the DST check uses now, not the given dateTime.
			TimeSpan offset = tzi.BaseUtcOffset.Add(TimeSpan.FromHours(tzi.IsDaylightSavingTime(DateTime.Now) ? 1 : 0));
			return dateTime.Add(offset);
		}
		#endregion

		#region Strings
		/// <summary>
		/// Capitalize a string
		/// </summary>
		/// <param name="texto">String to be capitalized</param>
		/// <returns>Text with first char capitalized</returns>
		public static string Capitalize(string texto)
		{
			return Regex.Replace(texto, @"^[a-z]", match => match.Value.ToUpper());
		}
		/// <summary>
		/// Capitalize a string everywhere
		/// </summary>
		/// <param name="texto">String to be capitalized</param>
		/// <returns>Text with first char capitalized</returns>
		public static string CapitalizeAll(string texto)
		{
			return Regex.Replace(texto, @"\b[a-z]", match => match.Value.ToUpper());
		}
		#endregion

		#region Email

		/// <summary>
		/// Indicates whether a specified string is a mail address.
		/// </summary>
		/// <param name="email"></param>
		/// <returns></returns>
		public static bool IsEmail(string email)
		{
			if (string.IsNullOrWhiteSpace(email)) return false;
			try { new MailAddress(email); } catch { return false; }
			return true;
		}
		#endregion

		/// <summary>
		/// Converts a number of type double to a string where the decimal part is using a point if it has it.
		/// </summary>
		/// <returns>The string coords.</returns>
		/// <param name="value">The number.</param>
		public static string ToStringCoords(this double value)
		{
			// Output depends on the current culture; commas are turned into dots and a leading
			// "-." gets its zero so the value fits a URL. Example: "-0,5" becomes "-0.5", ".5"
			// stays.
			return value.ToString().Replace(",", ".").Replace("-.", "-0.");
		}

		/// <summary>
		/// Returns the postal code.
		/// </summary>
		/// <returns>The geocoding location from g maps.</returns>
		/// <param name="lat">Lat.</param>
		/// <param name="lng">Lng.</param>
		/// <param name="timeout">Timeout in milliseconds (1000 is a second).</param>
		public static async Task<int> GetGeocodingLocationFromGMaps(double lat, double lng, int timeout)
		{
			string sLat = lat.ToStringCoords();
			string sLng = lng.ToStringCoords();
			string url = GetGeocodingUrl("http://maps.googleapis.com/maps/api/geocode/json?sensor=true&latlng=") + sLat + "," + sLng;

			// Control de tiempo límite de respuesta
			Stopwatch sw = new Stopwatch();

			try
			{
				// WebClient no tiene timeout configurable así que se pasa a httpclient
				string content = "";
				using (var httpClient = new HttpClient())
				{
					sw.Start();
					// Poner cancelación por tiempo
					var cts = new CancellationTokenSource();
					// The token cancels after timeout milliseconds; cancellation throws and ends
					// in the catch, which yields 0.
					cts.CancelAfter(timeout);
					using (var response = await httpClient.GetAsync(new Uri(url), HttpCompletionOption.ResponseContentRead, cts.Token))
					{
						content = await response.Content.ReadAsStringAsync();
					}
					sw.Stop();
				}

				var jobj = await Task.Run(() => (JsonObject)JsonValue.Parse(content));
				if (((string)jobj["status"]).ToUpper() == "OK")
				{
					JsonArray res = (JsonArray)jobj["results"];
					// Comprobar si está en España
					if (res == null || res.Count == 0)
					{
						return 0;
					}
					// Components of all results are flattened together, so the country and postal
					// code taken are the first found across every result.
					JsonValue[] addressComp = res.SelectMany(x => (JsonArray)x["address_components"]).ToArray();
					if (addressComp == null)
					{
						return 0;
					}
					string country = string.Empty;
					foreach (var ac in addressComp)
					{
						JsonArray types = (JsonArray)ac["types"];
						// The first component typed "country" decides; anything not named SPAIN
						// returns 0.
						if (types.Any(x => (string)x == "country"))
						{
							country = ((string)ac["long_name"]).ToUpper();
							break;
						}
					}
					if (country != "SPAIN")
					{
						return 0;
					}
					foreach (var ac in addressComp)
					{
						JsonArray types = (JsonArray)ac["types"];
						int postalCode = 0;
						if (types.Any(x => (string)x == "postal_code"))
						{
							// Returns the first postal code that parses as an integer; a
							// non-numeric code is skipped.
							if (int.TryParse((string)ac["short_name"], out postalCode))
								return postalCode;
						}
					}
				}
			}
			catch
			{
				// Error sacando la geolizalización. Seguimos como si nada
				if (sw.IsRunning)
					sw.Stop();
			}
			// 0 means no postal code: failure, timeout, non-OK status or outside Spain.
			return 0;
		}

		/// <summary>
		/// Returns the adress (calle y número) of a place from latitute and longitude, using Googlemaps API
		/// </summary>
		/// <returns>The geocoding location from g maps.</returns>
		/// <param name="lat">Lat.</param>
		/// <param name="lng">Lng.</param>
		/// <param name="timeout">Timeout in milliseconds (1000 is a second).</param>
		public static async Task<string> GetGeocodingAddressFromGMaps(double lat, double lng, int timeout = 10000)
		{
			string result = "";
			string sLat = lat.ToStringCoords();
			string sLng = lng.ToStringCoords();

			string url = GetGeocodingUrl("https://maps.googleapis.com/maps/api/geocode/json?key=YOUR_GOOGLE_MAPS_API_KEY&sensor=true&latlng=") + sLat + "," + sLng;

			// Control de tiempo límite de respuesta
			Stopwatch sw = new Stopwatch();

			try
			{
				// WebClient no tiene timeout configurable así que se pasa a httpclient
				string content = "";
				using (var httpClient = new HttpClient())
				{
					sw.Start();
					// Poner cancelación por tiempo
					var cts = new CancellationTokenSource();
					cts.CancelAfter(timeout);
					using (var response = await httpClient.GetAsync(new Uri(url), HttpCompletionOption.ResponseContentRead, cts.Token))
					{
						content = await response.Content.ReadAsStringAsync();
					}
					sw.Stop();
				}
				var jobj = await Task.Run(() => (JsonObject)JsonValue.Parse(content));
				if (((string)jobj["status"]).ToUpper() == "OK")
				{
					JsonArray res = (JsonArray)jobj["results"];
					// Comprobar si está en España
					if (res == null || res.Count == 0)
					{
						return string.Empty;
					}
					JsonValue[] addressComp = res.SelectMany(x => (JsonArray)x["address_components"]).ToArray();
					if (addressComp == null)
					{
						return string.Empty;
					}
					string country = string.Empty;
					string localidad = string.Empty;
					string via = string.Empty;
					string numero = string.Empty;
					string cpostal = string.Empty;
					// Later results overwrite earlier ones for each type, so the last matching
					// component across all results wins.
					foreach (var ac in addressComp)
					{
						JsonArray types = (JsonArray)ac["types"];
						if (types.Any(x => (string)x == "country"))
						{
							country = (string)ac["long_name"];
						}
						else if (types.Any(x => (string)x == "route"))
						{
							via = (string)ac["long_name"];
						}
						else if (types.Any(x => (string)x == "street_number"))
						{
							numero = (string)ac["short_name"];
						}
						else if (types.Any(x => (string)x == "postal_code"))
						{
							cpostal = (string)ac["short_name"];
						}
					}
					if (!string.IsNullOrEmpty(via))
						result = result + via;
					if (!string.IsNullOrEmpty(numero))
						result = result + ", " + numero;
					if (!string.IsNullOrEmpty(cpostal))
						result = result + ", " + cpostal;
					if (!string.IsNullOrEmpty(localidad))
						result = result + " " + localidad;
					// The country is appended unless it is exactly "Spain", including when no
					// country was found, which adds a trailing ", ".
					if (country != "Spain")
						result = result + ", " + country;
					return result;
				}
			}
			catch (Exception)
			{
				// Error sacando la geolizalización. Seguimos como si nada
				if (sw.IsRunning)
					sw.Stop();
			}
			return result;
		}

		#region Funciones matemáticas

		/// <summary>
		/// Devuelve lista con los días de la semana comenzando por lunes. Funciona en español y en inglés
		/// </summary>
		/// <returns>The days of week.</returns>
		public static List<string> GetDaysOfWeek()
		{
			List<string> arrDays = new List<string>();
			// A known Sunday, so the next day is Monday and the list starts on Monday; names are
			// cut to three letters in the current culture.
			DateTime baseDate = new DateTime(2013, 2, 17);
			// Semana que empieza por lunes
			DateTime actualDate = baseDate.AddDays(1);
			for (int i = 0; i < 7; i++)
			{
				arrDays.Add(DateTimeFormatInfo.CurrentInfo.GetDayName(actualDate.DayOfWeek).Substring(0, 3).ToUpper());
				actualDate = actualDate.AddDays(1);
			}
			return arrDays;
		}

		/// <summary>
		/// Calcula alto de objeto para que mantenga proporciones respecto a su ancho.
		/// </summary>
		/// <returns>The resized height.</returns>
		/// <param name="wReal">The real width.</param>
		/// <param name="hReal">The real height.</param>
		/// <param name="wNew">The new width.</param>
		public static float CalcResizedHeight(float wReal, float hReal, float wNew)
		{
			// Zero width gives 0 instead of a division by zero. Example: 200x100 scaled to width
			// 50 gives height 25.
			if (wReal == 0) return 0;
			float fac = wNew / wReal;
			return hReal * fac;
		}

		/// <summary>
		/// Calcula ancho de objeto para que mantenga proporciones respecto a su alto.
		/// </summary>
		/// <returns>The resized width.</returns>
		/// <param name="wReal">The real width.</param>
		/// <param name="hReal">The real height.</param>
		/// <param name="hNew">The new height.</param>
		public static float CalcResizedWidth(float wReal, float hReal, float hNew)
		{
			if (hReal == 0) return 0;
			float fac = hNew / hReal;
			return wReal * fac;
		}

		/// <summary>
		/// Comprueba si una expresión es numérica
		/// </summary>
		/// <returns><c>true</c>, if numeric was ised, <c>false</c> otherwise.</returns>
		/// <param name="Expression">Expression.</param>
		public static bool IsNumeric(object Expression)
		{
			double retNum;
			// Invariant culture with NumberStyles.Any, so "1,000" and "1.5" both count as numbers
			// regardless of device locale.
			return double.TryParse(Convert.ToString(Expression), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out retNum);
		}

		/// <summary>
		/// Comprueba si una expresión es una fecha aceptada por el sistema
		/// </summary>
		/// <returns><c>true</c>, if date was ised, <c>false</c> otherwise.</returns>
		/// <param name="Expression">Expression.</param>
		public static bool IsDate(object Expression)
		{
			DateTime date;
			return DateTime.TryParse(Convert.ToString(Expression), out date);
		}
		#endregion

		/// <summary>
		/// Preparar cadena de texto para una búsqueda con expresión regular que tenga en cuenta todas las tildes.
		/// Necesario en textos en castellano/catalán.
		/// </summary>
		/// <returns>The regex for D iacritics.</returns>
		/// <param name="str">String to be regex prepared.</param>
		public static string PrepareRegexForDiacritics(string str)
		{
			// Parentheses are escaped first so the literal groups added afterwards are not
			// escaped; only these vowels and n are widened, other regex characters pass through.
			return Regex.Replace(Regex.Replace(Regex.Replace(Regex.Replace(Regex.Replace(Regex.Replace(str.Replace("(", @"\(").Replace(")", @"\)"),
				"(a|á|à)", "(a|á|à)", RegexOptions.IgnoreCase),
				"(e|é|è)", "(e|é|è)", RegexOptions.IgnoreCase),
				"(i|í|ì)", "(i|í|ì)", RegexOptions.IgnoreCase),
				"(o|ó|ò)", "(o|ó|ò)", RegexOptions.IgnoreCase),
				"(u|ú|ù)", "(u|ú|ù)", RegexOptions.IgnoreCase),
				"(n|ñ)", "(n|ñ)", RegexOptions.IgnoreCase);
		}

		/// <summary>
		/// Parsea la fecha del último cambio del municipio y devuelve la fecha con la que comparar 
		/// </summary>
		/// <returns>The last upd.</returns>
		/// <param name="lastUpd">Last upd.</param>
		public static DateTime ParseLastUpd(string lastUpd, DateTime defDate)
		{
			// Si la fecha es 0 o no es numérico se devuelve la fecha que tenga instalada la APP para no descargar nada
			if (lastUpd == Constants.PARAM_LAST_UPDATED_DEF_VALUE || lastUpd.Length != 14 || !IsNumeric(lastUpd))
				return defDate;
			// Expects "yyyyMMddHHmmss"; years of 2000 or earlier fall back to defDate. Example:
			// "20230415083000" becomes 2023-04-15 08:30:00.
			string year = lastUpd.Substring(0, 4);
			if (Convert.ToInt32(year) > 2000)
			{
				string month = lastUpd.Substring(4, 2);
				string day = lastUpd.Substring(6, 2);
				string hour = lastUpd.Substring(8, 2);
				string minute = lastUpd.Substring(10, 2);
				string second = lastUpd.Substring(12, 2);
				string strDate = year + "-" + month + "-" + day + " " + hour + ":" + minute + ":" + second;
				if (IsDate(strDate))
					return Convert.ToDateTime(strDate);
			}
			return defDate;
		}

		#region PrefNotif
		public static string GetPrefNotif(int muniID)
		{
			// Preferences are "#"-separated ids with no outer "#"; the default enables the listed
			// negative ids.
			string preferencias = ParametrosManager.GetParametroValue("pref_notif_" + muniID.ToString(), Constants.PrefDefValueNotifyMunis);
			if (preferencias.Contains("##"))
				preferencias = ArreglarPrefNotif(preferencias);
			return preferencias;
		}

		public static void SavePrefNotif(int muniID, string valor)
		{
			ParametrosManager.UpdateParametro("pref_notif_" + muniID.ToString(), (valor ?? "").Trim('#'));
		}

		public static string ArreglarPrefNotif(string prefnotif)
		{
			if (prefnotif.Contains("##"))
			{
				prefnotif = prefnotif.Replace("##", "#");
				// Restores the minus sign on ids 1 to 4 after collapsing "##"; a value at the
				// start or end of the string has no surrounding "#" and is not converted.
				prefnotif = prefnotif.Replace("#1#", "#-1#");
				prefnotif = prefnotif.Replace("#2#", "#-2#");
				prefnotif = prefnotif.Replace("#3#", "#-3#");
				prefnotif = prefnotif.Replace("#4#", "#-4#");
			}
			return prefnotif;
		}

		public static string AddPrefNotifValue(string value, string prefnotif)
		{
			prefnotif = DelPrefNotifValue(value, prefnotif);
			// Removing first keeps a value from appearing twice; it always goes to the end.
			return prefnotif.Trim('#') + "#" + value;
		}

		public static string DelPrefNotifValue(string value, string prefnotif)
		{
			// Padding with "#" lets the first and last entries match the "#value#" pattern too.
			return ("#" + prefnotif + "#").Replace("#" + value + "#", "#").Trim('#');
		}

		public static void BorrarInfoCatAsociaciones()
		{
			try
			{
				// Errors from the deletion and recount are swallowed on purpose, so a partial run
				// leaves no sign.
				CategoriasManager.DeleteCategoria(CategoriasManager.GetCategoria(Constants.CurLang, 303));
				foreach (Municipio m in MunicipiosManager.GetMunicipios())
					UpdateManager.UpdateCatRecursive(m.ID, Constants.IdCatContactos, out _, out _);
			}
			catch
			{
			}
		}
		#endregion

		/// <summary>
		/// Marca las infos como leídas.
		/// </summary>
		/// <param name="infos">Infos.</param>
		public static void SetAllInfosToLeido(IEnumerable<Info> infos)
		{
			if (infos != null && infos.Any())
			{
				foreach (Info info in infos.Where(x => !x.Leido))
				{
					info.Leido = true;
					// Each info is saved individually; the MuniCat counters are then recalculated
					// on a background thread from the first info only.
					InfoManager.UpdateInfo(info, false);
				}
				(new Thread(new ThreadStart(() =>
								{
									// Cambiar el total de leídos de la categoría padre y de la municípal
									MuniCatsManager.UpdateMuniCat(infos.First());
								}))).Start();
			}
		}

		/// <summary>
		/// Marca la info como leída.
		/// </summary>
		/// <param name="info">Info.</param>
		public static void SetInfoToLeido(Info info)
		{
			(new Thread(new ThreadStart(() =>
			                            {
			                            	// Poner a leído
			                            	info.Leido = true;
			                            	// Runs off the caller's thread, so the read flag and
			                            	// counters are not updated yet when this method
			                            	// returns.
			                            	InfoManager.UpdateInfo(info, false);
			                            	// Cambiar el total de leídos de la categoría padre y de la municípal
			                            	MuniCatsManager.UpdateMuniCat(info);
			                            }))).Start();
		}

		/// <summary>
		/// Comprueba si una noticia cuenta como leída para modificar el contador de las categorías padre.
		/// </summary>
		/// <param name="info">Info.</param>
		public static bool MustCountLeido(Info info, string notif)
		{
			bool cuenta = true;
			switch (info.TipoInfo)
			{
				case Constants.IdCatContactos:
					// Eventos no cuentan
					cuenta = false;
					break;
				case Constants.IdCatMisarex:
					// Guía. Eventos del tiempo no cuentan
					if (info.CategoriaID == Constants.IdCatBandoFarmacias)
						cuenta = false;
					// Feria y Fiestas. Si la info básica no tiene el filtro activo, al tener una subcategoría que si que lo tiene, no hay que activarse
					// Porque el padre es superior a lo que puede contar solo la subcategoría
					if ((info.CategoriaID == Constants.IdCatBandoAsociacion || info.CategoriaID == Constants.IdCatBandoComercio) && (info.SubcategoriaID > 0 && !notif.Contains("#" + info.SubcategoriaID.ToString() + "#")))
						cuenta = false;
					break;
				case Constants.IdCatAgenda:
					// Agenda. Si la info básica no tiene el filtro activo, al tener una subcategoría que si que lo tiene, no hay que activarse
					// Porque el padre es superior a lo que puede contar solo la subcategoría
					if ((info.CategoriaID == Constants.IdCatAgendaAsociaciones || info.CategoriaID == Constants.IdCatAgendaComercios) && (info.SubcategoriaID > 0 && !notif.Contains("#" + info.SubcategoriaID.ToString() + "#")))
						cuenta = false;
					break;
			}
			return cuenta;
		}

		#region Funciones URL
		/// <summary>
		/// Extrae el valor de un parámetro de una URL
		/// </summary>
		/// <param name="sRawUrl">URL original</param>
		/// <param name="param_name">Nombre del parámetro de la QueryString</param>
		/// <returns>valor de dicho parámetro</returns>
		public static string GetParamValueFromURL(string sRawUrl, string param_name)
		{
			string escapedReturnUrl = "";
			// Separar los parámetros de la URL
			if (sRawUrl.Contains("?"))
			{
				int pos = sRawUrl.IndexOf("?");
				// Matches the key case-insensitively; returns "" when missing or when there is no
				// "?".
				NameValueCollection queryString = HttpUtility.ParseQueryString(sRawUrl.Substring(pos));
				foreach (string key in queryString.AllKeys)
				{
					if (key.ToLower() == param_name.ToLower())
					{
						escapedReturnUrl = queryString[key];
						break;
					}
				}
			}
			return escapedReturnUrl;
		}

		/// <summary>
		/// Añade un parámetro a una URL
		///   - Se añade al final aunque la URL ya tenga ciertos parámetros
		///   - Si el parámetro ya existe en la URL se actualiza
		/// </summary>
		/// <param name="sRawUrl">your url</param>
		/// <param name="param_name">parámetro a añadir</param>
		/// <param name="param_value">valor del parámetro</param>
		/// <returns>URL con el parámetro añadido o actualizado</returns>
		public static string AddParamToURL(string sRawUrl, string param_name, string param_value)
		{
			// Se elimina por si existiera ya
			string url = DelParamFromURL(sRawUrl, param_name);
			// Ver si se añade con ? o con &, según haya parámetros en la URL
			if (url.Contains("?"))
				url += "&";
			else
				url += "?";
			var param = param_name + "=" + HttpUtility.UrlEncode(param_value);
			url += param;
			return url;
		}

		/// <summary>
		/// Elimina un parámetro de una URL
		/// </summary>
		/// <param name="sRawUrl">your url</param>
		/// <param name="param_name">parámetro a eliminar</param>
		/// <returns>URL original sin el parámetro</returns>
		public static string DelParamFromURL(string sRawUrl, string param_name)
		{
			// Eliminar los parámetros de la URL
			string url = sRawUrl;
			if (sRawUrl.Contains("?"))
			{
				string query = "";
				string sep = "";
				// Separar los parámetros
				int pos = sRawUrl.IndexOf("?");
				url = sRawUrl.Remove(pos);
				query = sRawUrl.Substring(pos);
				// Extraer los parámetros y volver a crearlos sin el que corresponda
				NameValueCollection queryString = HttpUtility.ParseQueryString(query);
				query = "";
				foreach (string key in queryString.AllKeys)
				{
					// Unlike the lookup, removal compares keys case-sensitively; remaining values
					// are re-encoded and the "?" is dropped when none remain.
					if (key != param_name)
					{
						query += sep + key + "=" + HttpUtility.UrlEncode(queryString[key]);
						sep = "&";
					}
				}
				if (query.Length > 0)
					url += "?" + query;
			}
			return url;
		}
		#endregion

		#region Direcciones
		/// <summary>
		/// Elimina en la dirección todas las ocurrencias del código postal
		/// </summary>
		/// <returns>The direccion.</returns>
		/// <param name="direccion">Direccion.</param>
		/// <param name="municipioID">Municipio I.</param>
		public static string FixDireccion(string direccion, int municipioID)
		{
			Municipio mun = MunicipiosManager.GetMunicipio(municipioID, true);
			if (mun != null)
			{
				foreach (int cp in mun.CodigosPostales.Select(x => x.CPostal))
				{
					// Only ", cp" forms are removed, matching how GetGeocodingAddressFromGMaps
					// joins the postal code.
					direccion = direccion.Replace(", " + cp.ToString(), "");
				}
			}
			return direccion;
		}
		#endregion
	}
}
