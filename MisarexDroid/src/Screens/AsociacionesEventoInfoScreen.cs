/*
 * Shows the detail screen for one association item, found by the "InfoID" intent extra. OnCreate
 * does all the setup in one pass: it tints the header with the category colour, fills in the
 * section, title, date, body text and image, and attaches the footer button handlers. Those
 * handlers share the info, isFavorite and urlImagen fields. Agenda items show an event start and
 * an optional end, while other items show a single date. Back navigation either reopens
 * InicioScreen, clearing the activities above it, or uses the default behaviour, depending on
 * returnToInicio.
 */
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Text;
using Android.Text.Style;
using Java.Text;
using Android.Graphics;
using Android.Content.PM;
using Android.Preferences;
using Misarex.BL;
using System.Threading;
using Misarex.Core;
using Misarex.BL.Managers;
using Square.Picasso;

namespace Misarex.Droid.Screens
{
	[Activity (Label = "AsociacionesEventoInfoScreen", Theme = "@android:style/Theme.NoTitleBar", ScreenOrientation = ScreenOrientation.Portrait)]			
	public class AsociacionesEventoInfoScreen : BaseScreen
	{
		/// <summary>
		/// Language code passed to the category lookup.
		/// </summary>
		protected const string lng = "es";		
		/// <summary>
		/// Holds the screen-width body image URL; the subcategory thumbnail in OnCreate uses a
		/// local variable of the same name, so it never writes this field.
		/// </summary>
		string urlImagen = "";

		protected ListView MenuListView;
		protected int InfoID;

		/// <summary>
		/// Local mirror of the stored favourite state, flipped on each footer click so the icon and
		/// the manager call stay in step.
		/// </summary>
		bool isFavorite = false;
		ProgressDialog progressdialog;
		Misarex.BL.Info info;

		/// <summary>
		/// The order matters: the share dialog reports the tapped row as an index into this array,
		/// and each label must match a case in CompartirClicked exactly.
		/// </summary>
		string[] CompartirItems = new string[]{ "Facebook", "Twitter", "Google Plus", "Whatsapp" };
		bool returnToInicio;

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			SetContentView (Resource.Layout.AsociacionesEventoInfoView);

			// Loaded before the item so the header colour and category button label are set even
			// when the screen backs out at once.
			var cat = Misarex.BL.Managers.CategoriasManager.GetCategoriaInfo (lng, Misarex.Constants.IdCatAsociaciones, ((MisarexApp)Application).CodigoMuni);
			if (!string.IsNullOrEmpty (cat.Color)) {
				// The stored colour has no leading '#', so one is added for ParseColor; for
				// example "1A2B3C" becomes "#1A2B3C".
				FindViewById (Resource.Id.LayoutBarMenu).SetBackgroundColor (Android.Graphics.Color.ParseColor ("#" + cat.Color));			
				FindViewById (Resource.Id.LayoutCabeceraTitulo).SetBackgroundColor (Android.Graphics.Color.ParseColor ("#" + cat.Color));			
			}

			// A missing extra yields -1.
			InfoID = Intent.GetIntExtra ("InfoID", -1);
			info = Misarex.BL.Managers.InfoManager.GetInfo (InfoID);
			if (info == null) {
				// returnToInicio is still false at this point because it is read below, so this
				// takes the default back path.
				OnBackPressed ();
				return;
			}

			returnToInicio = Intent.GetBooleanExtra ("returnToInicio", false);

			var BtnCategoria = FindViewById<Button> (Resource.Id.btnCategoria);
			BtnCategoria.Text = cat.Nombre;
			BtnCategoria.Click += delegate {
				OnBackPressed ();
			};
			Typefaces.Set (BtnCategoria, TF.BebasNeue);

			var img = FindViewById<ImageView> (Resource.Id.ImagenListaCategorias);
			var TxtSeccion = FindViewById<TextView> (Resource.Id.Seccion);
			var TxtTitulo = FindViewById<TextView> (Resource.Id.Titulo);
			Typefaces.Set (TxtSeccion, TF.Segoe, TypefaceStyle.Bold);
			Typefaces.Set (TxtTitulo, TF.Segoe);
			// The generic overlay stays unless the parent association has an image to load over
			// it.
			img.SetImageResource (Resource.Drawable.d_evento_overlay);

			var Seccion = "Asociaciones";
			// A positive SubcategoriaID points to the parent association's own record, whose title
			// replaces the default section label.
			if (info.SubcategoriaID > 0) {
				var infoSubcat = Misarex.BL.Managers.InfoManager.GetInfo (info.SubcategoriaID);
				if (infoSubcat != null) {
					Seccion = infoSubcat.Titulo;

					if (infoSubcat.NumImages > 0) {
						// Requests a square thumbnail of 60dp converted to pixels for both mw and
						// mh; the v parameter carries the gallery value so a changed gallery gives
						// a different URL.
						string urlImagen = Misarex.Core.Helpers.GetHost () + "/Images.ashx?id2=" + infoSubcat.ID.ToString () + "&id4=1&v=" + infoSubcat.VGallery.ToString () + "&mw=" + Helpers.dpToPx(60).ToString() + "&mh=" + Helpers.dpToPx(60).ToString();
						Picasso.With (this).Load (urlImagen).Into (img);
						img.SetScaleType(ImageView.ScaleType.FitStart);
					}
				}
			}

			TxtSeccion.SetText (Seccion, TextView.BufferType.Normal);

			if (string.IsNullOrEmpty (info.Titulo)) {
				// Setting the height to 0 collapses an empty title.
				TxtTitulo.LayoutParameters.Height = 0;				
			} else {
				TxtTitulo.SetText (info.Titulo, TextView.BufferType.Normal);
				// Restores wrap_content, undoing the zero height used for an empty title.
				TxtTitulo.LayoutParameters.Height = ViewGroup.LayoutParams.WrapContent;				
			}
				
			if (info.CategoriaID == Misarex.Constants.IdCatAgendaAsociaciones) {
				var Fecha = FindViewById<TextView> (Resource.Id.Fecha);
				var Hora = FindViewById<TextView> (Resource.Id.Hora);
				var Texto = FindViewById<TextView> (Resource.Id.Texto);

				string strFecha = info.FechaEvento.ToString("d MMMM yyyy");
				var strHora = info.FechaEvento.ToString("HH:mm");
				// A time of exactly "00:00" is treated as "no time", so only the day is shown; a
				// time of 18:30 is appended after a space.
				if (strHora != "00:00") {
					strFecha += " " + strHora;
				}
				Texto.SetText (strFecha, TextView.BufferType.Normal);

				var layoutRangoFechas = FindViewById<LinearLayout> (Resource.Id.layoutRangoFechas);
				var Fin = FindViewById<TextView> (Resource.Id.Fin);
				// DateTime.MinValue marks an event without an end date, so the range row is hidden
				// and the label reads as a single day.
				if (info.FechaEventoFin == DateTime.MinValue) {
					Fecha.Text = "Día:";
					layoutRangoFechas.Visibility = ViewStates.Gone;
				} else {
					Fecha.Text = "Inicio:";
					string strFechaFin = info.FechaEventoFin.ToString("d MMMM yyyy");
					var strHoraFin = info.FechaEventoFin.ToString("HH:mm");
					if (strHoraFin != "00:00") {
						strFechaFin += " " + strHoraFin;
					}
					Fin.SetText (strFechaFin, TextView.BufferType.Normal);
					layoutRangoFechas.Visibility = ViewStates.Visible;
				}

				Typefaces.Set (Fecha, TF.Segoe, TypefaceStyle.Bold);
				Typefaces.Set (Hora, TF.Segoe, TypefaceStyle.Bold);
				Typefaces.Set (Texto, TF.Segoe);
				Typefaces.Set (Fin, TF.Segoe);

			} else {
				var Fecha = FindViewById<TextView> (Resource.Id.Fecha);
				Fecha.Text = "Fecha:";
				var Texto = FindViewById<TextView> (Resource.Id.Texto);
				// The escaped \h prints a literal h, so a time of 18:30 ends as "18:30 h.".
				Texto.SetText (info.Fecha.ToString ("d MMM yyyy HH:mm \\h."), TextView.BufferType.Normal);
				var layoutRangoFechas = FindViewById<LinearLayout> (Resource.Id.layoutRangoFechas);
				layoutRangoFechas.Visibility = ViewStates.Gone;
				Typefaces.Set (Fecha, TF.Segoe, TypefaceStyle.Bold);
				Typefaces.Set (Texto, TF.Segoe);
			}

			var txtCuerpo = FindViewById<TextView> (Resource.Id.txtCuerpo);
			// The link mask is set before SetText because the view detects links when the text is
			// assigned.
			txtCuerpo.AutoLinkMask = Android.Text.Util.MatchOptions.WebUrls | Android.Text.Util.MatchOptions.EmailAddresses | Android.Text.Util.MatchOptions.PhoneNumbers;
			txtCuerpo.SetText (info.Texto, TextView.BufferType.Normal);
			Typefaces.Set (txtCuerpo, TF.SegoeLight);


			var imgCuerpo = FindViewById<ImageView> (Resource.Id.imgCuerpo);
			if (!string.IsNullOrEmpty (info.Imagen)) {

				// Passing the screen width in pixels as mw asks for an image already scaled for
				// this display.
				this.urlImagen = Misarex.Core.Helpers.GetHost () + "/Images.ashx?id2=" + info.ID.ToString () + "&v=" + info.VGallery.ToString () + "&mw=" + this.Resources.DisplayMetrics.WidthPixels.ToString();
				Picasso.With (this).Load (urlImagen).Into (imgCuerpo);
			
					
					// The URL without size limits is kept in Tag for OnImageClick, so the zoom
					// screen loads the unscaled image.
					string urlSinMedidas = Misarex.Core.Helpers.GetHost () + "/Images.ashx?id2=" + info.ID.ToString () + "&v=" + info.VGallery.ToString ();	
					imgCuerpo.Tag = urlSinMedidas;
					imgCuerpo.Click += OnImageClick;

			} else {
				imgCuerpo.Visibility = ViewStates.Gone;
			}

			var BtnCompartir = FindViewById<ImageButton> (Resource.Id.btnCompartirFoot);
			BtnCompartir.Click += delegate {
				// Sharing is offered only with a connection; otherwise an error alert is shown
				// instead of the menu.
				if (Helpers.HayInternet(this)) {
					AlertDialog.Builder builder = new AlertDialog.Builder(this);
					builder.SetTitle("Compartir con");
					builder.SetItems(CompartirItems, CompartirClicked);
					builder.Create();
					builder.Show();
				} else {
					Helpers.Alert(this, "Error", "No hay conexión a Internet", false, delegate(Result res) {
						return;
					});
				}
			};

			var btnSuscribirse = FindViewById<ImageButton> (Resource.Id.btnSuscribirse);
			if (info.CategoriaID == Misarex.Constants.IdCatAgendaAsociaciones && info.SubcategoriaID > 0) {				
				// The preference is a '#'-separated list of subcategory ids. Wrapping it in '#'
				// makes Contains match whole ids only: for "3#12", "#3#12#" contains "#12#" but
				// not "#2#".
				string notif = "#" + Helpers.GetPrefNotif (this, info.MunicipioID) + "#";
				if (notif.Contains ("#" + info.SubcategoriaID.ToString () + "#")) {
					btnSuscribirse.SetImageDrawable (Resources.GetDrawable (Resource.Drawable.bell_white));
				}

				btnSuscribirse.Click += delegate {
					// Read again on every click so the result reflects changes made since the
					// screen opened.
					notif = "#" + Helpers.GetPrefNotif (this, info.MunicipioID) + "#";
					if (notif.Contains ("#" + info.SubcategoriaID.ToString () + "#")) {
						// Removal example: "#3#12#" with "#12#" replaced by "#" gives "#3#", which
						// trims to "3".
						Helpers.SavePrefNotif (info.MunicipioID, notif.Replace ("#" + info.SubcategoriaID.ToString () + "#", "#").Trim ('#'));
						// Registration runs on a new thread after the preference is saved, keeping
						// the network work off the UI thread.
						new Thread (() => Helpers.RegisterCGM (this)).Start ();
						btnSuscribirse.SetImageDrawable (Resources.GetDrawable (Resource.Drawable.bell));
					} else {
						Helpers.Alert (this, "Suscribirse a Eventos", "¿Desea suscribirse a los eventos de esta asociación?\n\nSi se subscribe será notificado cada vez que la asociación cree un nuevo evento.", true, delegate(Result res) {
							if (res == Result.Ok) {
								// Appending example: "#3#" trims to "3" and becomes "3#12". An
								// empty list gives "##", which trims to "" and becomes "#12"; that
								// still matches later as "##12#".
								Helpers.SavePrefNotif (info.MunicipioID, notif.Trim ('#') + "#" + info.SubcategoriaID.ToString ());
								new Thread (() => Helpers.RegisterCGM (this)).Start ();
								btnSuscribirse.SetImageDrawable (Resources.GetDrawable (Resource.Drawable.bell_white));
							}
						});
					}
				};
			} else {
				btnSuscribirse.Visibility = ViewStates.Gone;
			}

			var BtnCalendario = FindViewById<ImageButton> (Resource.Id.btnCalendarioFoot);
			BtnCalendario.Click += delegate {
				var intentCalendar = new Intent(Intent.ActionEdit);
				intentCalendar.SetType("vnd.android.cursor.item/event");
				// Opens the calendar editor for an all-day event at local midnight of the event
				// day, with begin and end equal.
				long startMillis = GetDateTimeMS (info.FechaEvento.Year, info.FechaEvento.Month, info.FechaEvento.Day, 0, 0);
				intentCalendar.PutExtra("beginTime", startMillis);
				intentCalendar.PutExtra("endTime", startMillis);
				intentCalendar.PutExtra("allDay", true);
				intentCalendar.PutExtra("title", info.Titulo);
				intentCalendar.PutExtra("description", info.Texto);
				StartActivity(intentCalendar);
			};
			
			var btnFavoritosFoot = FindViewById<ImageButton> (Resource.Id.btnFavoritosFoot);
			// The favourite state is read once here; after that, clicks keep it in memory and push
			// each change to FavoritesManager.
			isFavorite = FavoritesManager.IsFavorite (info.ID);

			if (isFavorite)
				btnFavoritosFoot.SetImageDrawable (Resources.GetDrawable (Resource.Drawable.bookmark));
			else
				btnFavoritosFoot.SetImageDrawable (Resources.GetDrawable (Resource.Drawable.bookmark_bw));

			btnFavoritosFoot.Click += delegate {		
				isFavorite = !isFavorite;

				if (isFavorite){
					btnFavoritosFoot.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.bookmark));
					FavoritesManager.AddFavorite(info.ID);
					Toast.MakeText(this, "Añadido a Favoritos", ToastLength.Short).Show();
				}					
				else{
					btnFavoritosFoot.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.bookmark_bw));
					FavoritesManager.RemoveFavorite(info.ID);
					Toast.MakeText(this, "Eliminado de Favoritos", ToastLength.Short).Show();
				}
			};

			ConfigCabecera(this.LocalClassName);
			// Marks the item as read on first view only.
			if (!info.Leido){
				Misarex.Core.Helpers.SetInfoToLeido(info);
			}
		}

		public void OnImageClick(object sender, EventArgs e) {
			var img = (ImageView) sender;
			// The handler is attached only when a body image exists, and Tag is set in that same
			// branch.
			var url = img.Tag.ToString ();
			var intent = new Intent (this, typeof(ImageZoom));
			intent.PutExtra ("img", url);
			StartActivity (intent);
		}

		/// <summary>
		/// Builds epoch milliseconds in the device's default time zone. Java Calendar months are
		/// zero-based, hence month-1. Seconds and milliseconds are not reset, so they keep the
		/// current time's values.
		/// </summary>
		static long GetDateTimeMS(int yr, int month, int day, int hr, int min)
		{
			Java.Util.Calendar c = Java.Util.Calendar.GetInstance(Java.Util.TimeZone.Default);
			c.Set(Java.Util.CalendarField.Minute, min);
			c.Set(Java.Util.CalendarField.HourOfDay, hr);
			c.Set(Java.Util.CalendarField.DayOfMonth, day);
			c.Set(Java.Util.CalendarField.Month, month-1);
			c.Set(Java.Util.CalendarField.Year, yr);
			return c.TimeInMillis;
		}

		void CompartirClicked(object sender, DialogClickEventArgs e) {
			// The dialog's row index maps back to the label through CompartirItems.
			string item = CompartirItems [e.Which];

			switch (item) {
			case "Facebook":
				Helpers.PublicarEnFacebook (info, this);
				break;

			case "Twitter":
				Helpers.PublicarEnTwitter (info, this);
				break;

			case "Google Plus":
				Helpers.PublicarEnGooglePlus (info, this);
				break;

			case "Whatsapp":
				Helpers.PublicarEnWhatsApp (info, this);
				break;
			}

		}

		protected override void OnResume ()
		{
			base.OnResume ();
			// Dismisses any progress dialog still open when the screen comes back to the
			// foreground.
			if (progressdialog != null) {
				progressdialog.Dismiss ();
				progressdialog = null;
			}
		}


		public override void OnBackPressed ()
		{
			if (returnToInicio) {
				Intent intent = new Intent (this, typeof (InicioScreen));
				// ClearTop finishes the activities above InicioScreen if it is already in the back
				// stack, instead of stacking a new copy on top.
				intent.SetFlags (ActivityFlags.ClearTop);
				StartActivity (intent);		
			} else {
				base.OnBackPressed ();
			}		
		}
	}
}
