/*
 * Shows the details of one housing entry loaded from InfoManager by the InfoID extra, with header
 * colours and back-button text taken from the housing category. OnCreate lays out the images,
 * price, size and room counts, description and contact actions, and collapses each row whose value
 * is zero, negative or empty; it also syncs the favourite button with FavoritesManager and marks
 * the entry as read. The email, call, route and share buttons each start another activity, and
 * route and share go through a list dialog whose chosen index picks the option. OnBackPressed goes
 * back normally or, when the returnToInicio extra was set, returns to InicioScreen.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using System;
using System.Collections.Generic;
using Android.Text.Util;
using Misarex.BL;
using Android.Gms.Maps;
using Android.Graphics;
using Square.Picasso;
using Android.Net;
using System.Text.RegularExpressions;
using Misarex.BL.Managers;
using Misarex.Core;
using Android.Content;
using Misarex.Droid.Clases;
using Android.Views;

namespace Misarex.Droid.Screens
{
	[Activity(Label = "ViviendaInfoDetail", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@android:style/Theme.NoTitleBar")]			
	public class ViviendaInfoDetail : BaseScreen
	{
		/// <summary>
		/// The route dialog lists these in order and RutaListClicked picks the travel mode by
		/// index, so the order must match its switch: 0 walking, 1 car, 2 public transport.
		/// </summary>
		private String[] RutaItems = { "A Pie", "En Coche", "En Transporte Público" };
		/// <summary>
		/// CompartirClicked matches the chosen label against these exact strings, so a renamed
		/// entry here needs the same change in its cases.
		/// </summary>
		private String[] CompartirItems = { "Facebook", "Twitter", "Google Plus", "Whatsapp" };
		
		protected ListView MenuListView;
		protected int InfoID;		
		
		/// <summary>
		/// URL of the header image: the first gallery thumbnail, or the single full-width image.
		/// </summary>
		private String urlImagen = "";
		/// <summary>
		/// Mirrors FavoritesManager for this entry; the button flips it before updating the store.
		/// </summary>
		bool isFavorite;
        bool returnToInicio;

        Info info;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.ViviendaInfoDetail);
			
			// Uses "es" and the housing category of the app's current municipality, independent of
			// InfoID. Color is hex without the '#'; e.g. "1A2B3C" becomes "#1A2B3C" for
			// ParseColor, which both headers use.
			CategoriaInfo cat = CategoriasManager.GetCategoriaInfo("es", Misarex.Constants.IdCatVivienda, ((MisarexApp)Application).CodigoMuni);
			if (!String.IsNullOrEmpty(cat.Color))
			{
				FindViewById(Resource.Id.header).SetBackgroundColor(Android.Graphics.Color.ParseColor("#" + cat.Color));
				FindViewById(Resource.Id.header2).SetBackgroundColor(Android.Graphics.Color.ParseColor("#" + cat.Color));
			}
			
			InfoID = Intent.GetIntExtra("InfoID", -1);
			returnToInicio = Intent.GetBooleanExtra("returnToInicio", false);
			info = InfoManager.GetInfo(InfoID);
			// Must run before any use of info below; OnBackPressed here honours returnToInicio,
			// read above.
			if (info == null) { OnBackPressed(); return; }

			Button btnBack = FindViewById<Button>(Resource.Id.btnBack);
			btnBack.Text = cat.Nombre;
			btnBack.Click += (object sender, EventArgs e) => 
			{
				OnBackPressed();
			};
			
			Typefaces.Set(btnBack, TF.BebasNeue);
			
			ImageView imgView = FindViewById<ImageView>(Resource.Id.imageDetalle);
			HorizontalScrollView hsw = FindViewById<HorizontalScrollView>(Resource.Id.imagen_scroll);
			LinearLayout ln = FindViewById<LinearLayout>(Resource.Id.ll_galeria);
			
			// Zero images hide both views, one image uses the single ImageView at full width, and
			// more than one builds a horizontal gallery.
			if(info.NumImages > 0){
				if(info.NumImages > 1){
					var list = new List<ImageView>();
					// Image indices are 1-based to match id4; e.g. NumImages 3 requests id4=1, 2
					// and 3.
					for(int i = 1; i <= info.NumImages; i++){
						var imView = new DynWidthImageView(this);
						imView.SetAdjustViewBounds(true);
						imView.Click += OnImageClick;
						// Thumbnails ask for a maximum height (mh) of 120 dp converted to pixels,
						// while the zoom URL omits the size so ImageZoom gets the full image.
						String thumb = Core.Helpers.GetHost() + "/Images.ashx?id2=" + info.ID + "&id4=" + i + "&v=" + info.VGallery + "&mh=" + Helpers.dpToPx(120);
						Picasso.With(this).Load(thumb).Into(imView);
						
						String uriZoom = Core.Helpers.GetHost() + "/Images.ashx?id2=" + info.ID + "&id4=" + i + "&v=" + info.VGallery;
						imView.Tag = uriZoom;
						list.Add(imView);
						
						if(i==1){ //Imagen cabecera
							urlImagen = thumb;
						}
					}
					
					foreach(ImageView imageV in list){
						ln.AddView(imageV);
						
						// A 1-pixel-wide, full-height spacer after each image separates the
						// gallery items.
						View view = new View(this);
						view.LayoutParameters = new ViewGroup.LayoutParams(1, ViewGroup.LayoutParams.MatchParent);
						ln.AddView(view);
					}
					imgView.Visibility = ViewStates.Gone;
					hsw.Visibility = ViewStates.Visible;
				}else{
					// The single image asks for the screen width in pixels (mw) instead of a
					// height.
					urlImagen = Core.Helpers.GetHost() + "/Images.ashx?id2=" + info.ID + "&id4=1&v=" + info.VGallery + "&mw=" + this.Resources.DisplayMetrics.WidthPixels;
					Picasso.With(this).Load(urlImagen).Into(imgView);
					String uriZoom = Core.Helpers.GetHost() + "/Images.ashx?id2=" + info.ID + "&id4=1&v=" + info.VGallery;
					imgView.Tag = uriZoom;
					imgView.Click += OnImageClick;
					imgView.Visibility = ViewStates.Visible;
					hsw.Visibility = ViewStates.Gone;
				}
			}else{
				imgView.Visibility = ViewStates.Gone;
				hsw.Visibility = ViewStates.Gone;
			}
			
			TextView title = FindViewById<TextView>(Resource.Id.labelCabeceraNombre);
			// Runs of spaces in the title collapse to one; e.g. "Piso  en   venta" becomes "Piso
			// en venta".
			title.SetText(Regex.Replace(info.Titulo, " +", " "), TextView.BufferType.Normal);
			Typefaces.Set(title, TF.Segoe);
			
			TextView lblCabeceraDireccion = FindViewById<TextView>(Resource.Id.labelCabeceraDireccion);
			lblCabeceraDireccion.SetText(info.Direccion, TextView.BufferType.Normal);
			Typefaces.Set(lblCabeceraDireccion, TF.Segoe);
			
			TextView labelDescripcion = FindViewById<TextView>(Resource.Id.labelDescripcion);
			Typefaces.Set(labelDescripcion, TF.SegoeLight);
			
			TextView labelPrecio = FindViewById<TextView>(Resource.Id.precio_restaurante);
			// "C0" formats the price as currency with no decimals, using the current culture.
			labelPrecio.SetText(info.Precio.ToString("C0"), TextView.BufferType.Normal);
			Typefaces.Set(labelPrecio, TF.SegoeLight);

			LinearLayout hm_metros = FindViewById<LinearLayout>(Resource.Id.hm_metros);
			// Each optional row is collapsed by setting its height to 0 as well as Invisible,
			// because Invisible alone still keeps its space in the layout.
			if (info.Superficie <= 0)
			{
				hm_metros.LayoutParameters.Height = 0;
				hm_metros.Visibility = ViewStates.Invisible;
			}
			else
			{
				TextView labelSuperficie = FindViewById<TextView>(Resource.Id.labelsuperficie);
				labelSuperficie.SetText(info.Superficie + " m2", TextView.BufferType.Normal);
				Typefaces.Set(labelSuperficie, TF.SegoeLight);

				Typefaces.Set(FindViewById<TextView>(Resource.Id.txtsuperficie), TF.Segoe);
			}
			
			LinearLayout hm_habitaciones = FindViewById<LinearLayout>(Resource.Id.hm_habitaciones);
			if (info.Habitaciones <= 0)
			{
				hm_habitaciones.LayoutParameters.Height = 0;
				hm_habitaciones.Visibility = ViewStates.Invisible;
			}
			else
			{
				TextView labelHabitaciones = FindViewById<TextView>(Resource.Id.labelhabitaciones);
				labelHabitaciones.SetText(info.Habitaciones.ToString(), TextView.BufferType.Normal);
				Typefaces.Set(labelHabitaciones, TF.SegoeLight);

				Typefaces.Set(FindViewById<TextView>(Resource.Id.txthabitaciones), TF.Segoe);
			}
			
			LinearLayout hm_dormitorios = FindViewById<LinearLayout>(Resource.Id.hm_dormitorios);
			if (info.Dormitorios <= 0)
			{
				hm_dormitorios.LayoutParameters.Height = 0;
				hm_dormitorios.Visibility = ViewStates.Invisible;
			}
			else
			{
				TextView labelDormitorios = FindViewById<TextView>(Resource.Id.labeldormitorios);
				labelDormitorios.SetText(info.Dormitorios.ToString(), TextView.BufferType.Normal);
				Typefaces.Set(labelDormitorios, TF.SegoeLight);

				Typefaces.Set(FindViewById<TextView>(Resource.Id.txtdormitorios), TF.Segoe);
			}
				
			LinearLayout hm_aseos = FindViewById<LinearLayout>(Resource.Id.hm_aseos);
			if (info.Aseos <= 0)
			{
				hm_aseos.LayoutParameters.Height = 0;
				hm_aseos.Visibility = ViewStates.Invisible;
			}
			else
			{
				TextView labelAseos = FindViewById<TextView>(Resource.Id.labelaseos);
				labelAseos.SetText(info.Aseos.ToString(), TextView.BufferType.Normal);
				Typefaces.Set(labelAseos, TF.SegoeLight);

				Typefaces.Set(FindViewById<TextView>(Resource.Id.txtaseos), TF.Segoe);
			}
			
			LinearLayout fvdistanciaCentro = FindViewById<LinearLayout>(Resource.Id.fvdistanciaCentro);
			if (info.DistanciaCentro <= 0)
			{
				fvdistanciaCentro.LayoutParameters.Height = 0;
				fvdistanciaCentro.Visibility = ViewStates.Invisible;
			}
			else
			{
				TextView labelDistanciaCentro = FindViewById<TextView>(Resource.Id.distanciaCentro);
				labelDistanciaCentro.SetText(info.DistanciaCentro + " metros", TextView.BufferType.Normal);
				Typefaces.Set(labelDistanciaCentro, TF.SegoeLight);

				Typefaces.Set(FindViewById<TextView>(Resource.Id.txtdistanciaCentro), TF.Segoe);
			}

			// The mask is set before the text so web links, email addresses and phone numbers in
			// it become tappable.
			labelDescripcion.AutoLinkMask = MatchOptions.WebUrls | MatchOptions.EmailAddresses | MatchOptions.PhoneNumbers;			
			labelDescripcion.SetText(info.Texto, TextView.BufferType.Normal);
			
			ImageButton btnMail = FindViewById<ImageButton>(Resource.Id.btnSendMail);
			LinearLayout fvemail = FindViewById<LinearLayout>(Resource.Id.fvemail);
			// Without an email, both the footer button (width 0) and the email row (height 0)
			// collapse, and no click handler is attached.
			if (String.IsNullOrEmpty(info.EMail))
			{
				btnMail.Visibility = ViewStates.Invisible;
				btnMail.LayoutParameters.Width = 0;
				fvemail.LayoutParameters.Height = 0;
				fvemail.Visibility = ViewStates.Invisible;
			}
			else
			{
				FindViewById<TextView>(Resource.Id.email_restaurante).SetText(info.EMail, TextView.BufferType.Normal);
				btnMail.Click += (object sender, EventArgs e) =>
				{
					Intent emailIntent = new Intent(Intent.ActionSend);
					// ExtraEmail takes an array of addresses; the chooser lets the user pick which
					// app sends the message.
					emailIntent.PutExtra(Intent.ExtraEmail, new string[] { info.EMail });
					emailIntent.SetType("text/plain");
					emailIntent.PutExtra(Intent.ExtraSubject, "Nuevo mensaje");
					StartActivity(Intent.CreateChooser(emailIntent, "Enviar email..."));
				};
			}
				
			ImageButton btnRuta = FindViewById<ImageButton>(Resource.Id.btnRuta);
			// A route needs both coordinates; if either is empty, the button is hidden and gets no
			// handler.
			if (String.IsNullOrEmpty(info.LatGps) || String.IsNullOrEmpty(info.LngGps))
			{
				btnRuta.Visibility = ViewStates.Invisible;
				btnRuta.LayoutParameters.Width = 0;
			}
			else
			{
				btnRuta.Click += (object sender, EventArgs e) =>
				{
					AlertDialog.Builder builder = new AlertDialog.Builder(this);
					builder.SetTitle("Trazar ruta en mapa");
					builder.SetItems(RutaItems, RutaListClicked);
					var dialog = builder.Create();
					dialog.Show();
				};
			}
			
			ImageButton btnTell = FindViewById<ImageButton>(Resource.Id.btnCall);
			LinearLayout fvtelefono = FindViewById<LinearLayout>(Resource.Id.fvtelefono);
			if (String.IsNullOrEmpty(info.Telefono))
			{
				btnTell.Visibility = ViewStates.Invisible;
				btnTell.LayoutParameters.Width = 0;
				fvtelefono.LayoutParameters.Height = 0;
				fvtelefono.Visibility = ViewStates.Invisible;
			}
			else
			{
				FindViewById<TextView>(Resource.Id.telefono_restaurante).SetText(info.Telefono, TextView.BufferType.Normal);
				btnTell.Click += (object sender, EventArgs e) =>
				{
					// Spaces, dots and dashes are stripped before dialing; e.g. "91 123.45-67"
					// becomes "tel:911234567". ActionView opens the dialer with the number rather
					// than placing the call.
					Android.Net.Uri telUri = Android.Net.Uri.Parse("tel:" + info.Telefono.Replace(" ", "").Replace(".", "").Replace("-", ""));
					Intent dial = new Intent(Intent.ActionView, telUri);
					StartActivity(dial);
				};
			}
			
			ImageButton btnCompartir = FindViewById<ImageButton>(Resource.Id.btnCompartir);
			btnCompartir.Click += (object sender, EventArgs e) => 
			{
				// The share dialog is offered only with a connection; otherwise an error alert is
				// shown.
				if (Helpers.HayInternet(this))
				{
					AlertDialog.Builder builder = new AlertDialog.Builder(this);
					builder.SetTitle("Compartir con");
					builder.SetItems(CompartirItems, CompartirClicked);
					var dialog = builder.Create();
					dialog.Show();
				}
				else
				{
					Helpers.Alert(this, "Error", "No hay conexión a Internet");
				}
			};
			
			ImageButton btnFavoritosFoot = FindViewById<ImageButton>(Resource.Id.btnFavoritos);
			// The initial icon reflects the stored state before any tap.
			isFavorite = FavoritesManager.IsFavorite(info.ID);
			if (isFavorite)
			{
				btnFavoritosFoot.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.button_favorito_active));
			}else{
				btnFavoritosFoot.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.button_favorito));
			}
			btnFavoritosFoot.Click += (object sender, EventArgs e) => 
			{
				// The flag flips first, and the icon and the store follow the new value.
				isFavorite = !isFavorite;
				if (isFavorite)
				{
					btnFavoritosFoot.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.button_favorito_active));
					FavoritesManager.AddFavorite(info.ID);
					Toast.MakeText(this, "Añadido a Favoritos", ToastLength.Short).Show();
				}
				else
				{
					btnFavoritosFoot.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.button_favorito));
					FavoritesManager.RemoveFavorite(info.ID);
					Toast.MakeText(this, "Eliminado de Favoritos", ToastLength.Short).Show();
				}				
			};

			ConfigCabecera(LocalClassName);
		
			// Marks the entry as read only when it is not already read.
			if (!info.Leido)
			{
				Core.Helpers.SetInfoToLeido(info);
			}
		}
		
		void CompartirClicked(object sender, DialogClickEventArgs e)
		{
			// Which is an index into CompartirItems because the dialog was built from that array.
			switch (CompartirItems[e.Which])
			{
			    case "Facebook": Helpers.PublicarEnFacebook(info, this); break;
			    case "Twitter": Helpers.PublicarEnTwitter(info, this); break;
			    case "Google Plus": Helpers.PublicarEnGooglePlus(info, this); break;
			    case "Whatsapp": Helpers.PublicarEnWhatsApp(info, this); break;
			}
		}

		void RutaListClicked(object sender, DialogClickEventArgs e)
		{
			// saddr stays empty, so the map gets no origin.
			String saddr = String.Empty;
			string dirflg = string.Empty;
			// Index 1 (car) and any other value fall to driving.
			switch (e.Which) {
				case 0: dirflg = "w"; break; //A Pie
				case 2: dirflg = "r"; break; //Transporte Público
				default: dirflg = "d"; break; //En coche
			}
			
			// daddr is "lat,lng"; e.g. LatGps "40.4" and LngGps "-3.7" with the walking choice
			// give daddr=40.4,-3.7&dirflg=w.
			var uri = Android.Net.Uri.Parse ("https://maps.google.com/maps?saddr="+saddr+"&daddr="+info.LatGps+","+info.LngGps+"&dirflg="+dirflg+"&sensor=true");                    
            var intent = new Intent (Intent.ActionView, uri);
            intent.AddFlags(ActivityFlags.NewTask);
            intent.AddCategory(Intent.CategoryLauncher);
            // The intent names the Maps app's activity explicitly instead of letting the system
            // pick a handler for the URL.
            intent.SetClassName("com.google.android.apps.maps", "com.google.android.maps.MapsActivity");
            StartActivity(intent);
		}
		
		/// <summary>
		/// Opens ImageZoom with the URL in the tapped view's Tag whenever the entry has at least
		/// one image; with zero images a tap does nothing.
		/// </summary>
		public void OnImageClick(object sender, EventArgs e){
			if(info.NumImages == 1){
				ImageView imView = (ImageView)sender;
				Intent zoomImage = new Intent(this, typeof(ImageZoom));
				zoomImage.PutExtra("img", imView.Tag.ToString());
				StartActivity(zoomImage);
			}else if(info.NumImages > 1){
				ImageView imView = (ImageView)sender;
				Intent zoomImage = new Intent(this, typeof(ImageZoom));
				zoomImage.PutExtra("img", imView.Tag.ToString());
				StartActivity(zoomImage);
			}
		}

        public override void OnBackPressed()
        {
            // With ClearTop, if InicioScreen is already in the task, the activities above it, this
            // one included, are closed and it is brought to the front.
            if (returnToInicio)
            {
                Intent intent = new Intent(this, typeof(InicioScreen));
                intent.SetFlags(ActivityFlags.ClearTop);
                StartActivity(intent);
            }
            else
                base.OnBackPressed();
        }
	}
}
