/*
 * Shows the detail screen for one commercial info record. OnCreate reads MunicipioID and InfoID
 * from the intent, loads the record through InfoManager, and leaves at once if it is missing.
 * Otherwise it builds a header view with the image gallery, title, description and contact fields,
 * adds that header to the ListView, and wires the footer buttons for sharing, subscribing, routing
 * and favorites. OnResume then fills a fresh GenericListAdapter asynchronously, assigns it to the
 * list and restores any saved scroll position. The fields info, AdInfoList, mListState and
 * isTrimed are shared between these steps.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Text.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Misarex.BL.Managers;
using Misarex.Core;
using Misarex.Droid.Adapters;
using Misarex.Droid.Clases;
using Misarex.Droid.Screens.IdHelpers;
using Square.Picasso;
using AndroidX.SwipeRefreshLayout.Widget;

namespace Misarex.Droid.Screens
{
	/// <summary>
	/// Locked to portrait with no title bar.
	/// </summary>
	[Activity (Label="Comercios", ScreenOrientation = ScreenOrientation.Portrait, Theme="@android:style/Theme.NoTitleBar")]			
	public class ComerciosInfoDetail : BaseScreen
	{
		/// <summary>
		/// Holds the URL of the first gallery image, requested at screen width. SetupDetailHeader
		/// sets it.
		/// </summary>
		private string urlImagen = "";
		/// <summary>
		/// Holds the collapsed description: the first trimLen characters plus a "read more" hint.
		/// It is built once and shown again on every collapse.
		/// </summary>
		private string textoTrimed = "";
		
		/// <summary>
		/// Builds the share dialog's rows. CompartirClicked picks the handler by the text at the
		/// tapped index, so renaming an entry also needs the matching comparison changed.
		/// </summary>
		string[] CompartirItems = new string[] { "Facebook", "Twitter", "Whatsapp" };
		/// <summary>
		/// Builds the route dialog's rows. The index order must match the switch in
		/// RutaListClicked: 0 is walking ("w"), 2 is transit ("r"), and any other index is driving
		/// ("d").
		/// </summary>
		string[] RutaItems = new string[] { "A Pie", "En Coche", "En Transporte Público" };			
		/// <summary>
		/// Language code passed to the category lookup and to the list adapter.
		/// </summary>
		protected const string lng = "es";
		protected GenericListAdapter AdInfoList;
		protected ListView InfoListView;
		protected SwipeRefreshLayout swipeRefreshLayout;
		TextView titHeaderEventos;
		View header;
		/// <summary>
		/// Both IDs come from intent extras and are -1 when the extra is absent.
		/// </summary>
		protected int MunicipioID;
		protected int InfoID;
		Misarex.BL.Info info;
		
		bool isFavorite;
		
		/// <summary>
		/// True while the description shows the shortened text. Each tap on the text flips it.
		/// </summary>
		bool isTrimed;
		const int trimLen = 200;
		
		#region Estado de la lista
		// ESTADO DE LA LISTA	
		const string LIST_STATE = "listState2";
		/// <summary>
		/// Holds the list scroll state from a save or restore until OnResume applies it once to the
		/// new adapter. OnResume then clears it, so later resumes keep the current position.
		/// </summary>
		IParcelable mListState = null;
		
		protected override void OnRestoreInstanceState(Bundle savedInstanceState)
		{
			base.OnRestoreInstanceState (savedInstanceState);
			// Restore state members from saved instance
			mListState = savedInstanceState.GetParcelable(LIST_STATE) as IParcelable;
		}
		protected override void OnSaveInstanceState(Bundle outState)
		{		
			base.OnSaveInstanceState (outState);
			// The list can be null if the layout has no "lista" view. Nothing is saved in that
			// case.
			if (InfoListView != null)
			{
	            // Save list state
	            mListState = InfoListView.OnSaveInstanceState();
	            outState.PutParcelable(LIST_STATE, mListState);
			}
		}
		#endregion
		
		protected override void OnCreate(Bundle bundle)
		{			
			base.OnCreate (bundle);	
			
			MunicipioID = Intent.GetIntExtra("MunicipioID", -1);
			InfoID = Intent.GetIntExtra("InfoID", -1);	

			SetContentView(Resource.Layout.comercios_info_detail);	
			
			// The category color is stored as hex without the '#', for example "FF8800" becomes
			// "#FF8800". Color.ParseColor throws on a malformed value.
			var cat = Misarex.BL.Managers.CategoriasManager.GetCategoriaInfo(lng, Misarex.Constants.IdCatGuiaComercial, ((MisarexApp)Application).CodigoMuni);
			if (!string.IsNullOrEmpty(cat.Color)) {
				View headerView = MigrationHelpers.FindViewSafely(this, "header");
				View footerView = MigrationHelpers.FindViewSafely(this, "footer");
				if (headerView != null) headerView.SetBackgroundColor(Color.ParseColor("#" + cat.Color));
				if (footerView != null) footerView.SetBackgroundColor(Color.ParseColor("#" + cat.Color));
			}
			
			// The record lookup comes after the category colors, so the header and footer are
			// already tinted even when the activity exits just below.
			info = InfoManager.GetInfo(InfoID);
			
			// With no record, the screen backs out before any list or button wiring, because every
			// later step reads info.
			if (info == null) {
				OnBackPressed();
				return;
			}

			swipeRefreshLayout = MigrationHelpers.SetupSwipeRefreshLayout(this, "swipeRefreshLayout", OnRefreshActivated);

			InfoListView = MigrationHelpers.SetupListView(this, "lista", swipeRefreshLayout);
			if (InfoListView != null)
			{
				InfoListView.ItemClick+=delegate(object sender, AdapterView.ItemClickEventArgs e) {
					// Header rows come first in the ListView's positions, so the header count is
					// subtracted. With one header, a tap at position 3 maps to adapter item 2. The
					// bounds check drops taps outside the adapter.
					int position = e.Position - (InfoListView.HeaderViewsCount > 0 ? InfoListView.HeaderViewsCount : 0);
					if (position >= 0 && position < AdInfoList.Count) {
						var item = AdInfoList[position];
						var intent = new Intent(this, typeof(ComerciosEventoInfoScreen));
						intent.PutExtra("InfoID", item.id);
						StartActivity(intent);
					}
				};
			}
			
			// Configurar cabecera del detalle
			SetupDetailHeader();
			// SetupDetailHeader needs InfoListView already created to attach the header, so it
			// must run after SetupListView.
			SetupActionButtons();
			
			// Configurar botón de regreso
			var btnBack = MigrationHelpers.FindViewSafely<Button>(this, "btnAtras");
			if (btnBack != null) {
				btnBack.Text = cat.Nombre;
				btnBack.Click += (sender, e) => OnBackPressed();
				Typefaces.Set(btnBack, TF.BebasNeue);
			}

			#region Metrica
			// Sets up the screen header and metrics using the activity's class name.
			ConfigCabecera(LocalClassName);
			#endregion
			
			// Marks the record as read only the first time it is opened.
			if (!info.Leido) {
				Core.Helpers.SetInfoToLeido(info);
			}
			
			MigrationHelpers.LogMigration("ComerciosInfoDetail", "OnCreate completed successfully");
		}

		void OnRefreshActivated(object sender, EventArgs e)
		{
			// A refresh is attempted only when online. Offline, the spinner is simply stopped.
			if (Helpers.HayInternet (this)) {
				UpdateManager.RefreshDataFromServer(0, Misarex.Constants.TimeoutOnline, false, "PullToRefresh", (arg) => {
					if (swipeRefreshLayout != null) {
						swipeRefreshLayout.Refreshing = false;
					}
					if (arg.Success) {
						// On success the activity restarts itself with the same intent and no
						// transition, so every view is rebuilt from the refreshed data.
						this.Finish();
						this.StartActivity(this.Intent);
						OverridePendingTransition(0, 0);
					}
				});
			} else {
				// Sin conexión a internet
				if (swipeRefreshLayout != null) {
					swipeRefreshLayout.Refreshing = false;
				}
			}
		}
		
		void SetupDetailHeader()
		{
			try {
				// Inflated with no parent. It only appears once AddHeaderView attaches it further
				// down.
				header = View.Inflate(this, Resource.Layout.comercios_info_datos, null);
				
				var imgViewUnica = header.FindViewById<ImageView>(Resource.Id.imgViewUnica);
				var scrollLayout = header.FindViewById<HorizontalScrollView>(Resource.Id.scrollLayout);
				
				//Inicializamos la galería
				var galeria = header.FindViewById<LinearLayout>(Resource.Id.linearGaleria);
				titHeaderEventos = header.FindViewById<TextView>(Resource.Id.lbl_titHeaderEventos);
				
				//Número de imágenes que tenemos en la galería
				if (info.NumImages >=1)
				{
				//INICIO Mostramos la primera imagen mas grande
					var idImagenUnica = 1;
					// The "mw" parameter sizes the first image to the screen width in pixels.
					// uriZoom leaves out the size and is kept for the full-size zoom screen.
					urlImagen = Core.Helpers.GetHost()+"/Images.ashx?id2=" + 
						info.ID + "&id4="+idImagenUnica+"&v="+info.VGallery+"&mw="+this.Resources.DisplayMetrics.WidthPixels;
					var uriZoom = Core.Helpers.GetHost()+"/Images.ashx?id2=" + 
						info.ID + "&id4="+idImagenUnica+"&v="+info.VGallery;							
					
					// On a successful load the image is shown, tagged with its zoom URL, made
					// clickable and animated. On failure both the large image and the thumbnail
					// strip are hidden.
					Picasso.With(this).Load(urlImagen).Into(imgViewUnica, new ImageLoadCallback(
					() => {
							imgViewUnica.Visibility = ViewStates.Visible;
							imgViewUnica.Tag = uriZoom; 
							// The click handler is attached only after a successful load, so a
							// failed image never opens the zoom screen.
							imgViewUnica.Click += OnImageClick;	
							Animation animation = AnimationUtils.LoadAnimation(this, Resource.Animation.abc_grow_fade_in_from_bottom);
							imgViewUnica.StartAnimation(animation);
						}, () => {
							imgViewUnica.Visibility = ViewStates.Gone;
							scrollLayout.Visibility = ViewStates.Gone;
						}
					));
				}
				else
				{
					imgViewUnica.Visibility = ViewStates.Gone;
					scrollLayout.Visibility = ViewStates.Gone;
				}
				//FIN Mostramos la primera imagen mas grande
				
				//INICIO Mostramos el resto de las imágenes de menor tamaño
				if (info.NumImages >= 2)
				{
					List<ImageView> Imagenes = new List<ImageView>();
					// Thumbnails start at index 2 because image 1 is shown large. With NumImages =
					// 4, this creates thumbnails 2, 3 and 4. "mh" asks for images 120 dp tall,
					// converted to pixels.
					for (var i = 2; i <= info.NumImages; i++)
				    { 
						var image = new DynWidthImageView(this);
						image.SetAdjustViewBounds(true);		
						image.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent);
						image.SetScaleType(ImageView.ScaleType.CenterCrop);
						
						//Guardamos la url en el TAG
						image.Click+=OnImageClick;		  					
		  				var urlImagenUrls = Core.Helpers.GetHost()+"/Images.ashx?id2=" + info.ID + "&id4="+i+"&v="+info.VGallery + "&mh="+Helpers.dpToPx(120);
						Picasso.With(this).Load(urlImagenUrls).Into(image);
						var uriZoomUrls = Core.Helpers.GetHost()+"/Images.ashx?id2=" + 
							info.ID + "&id4="+i+"&v="+info.VGallery;						
						// The zoom URL is kept in Tag, and OnImageClick reads it back from the
						// tapped view.
						image.Tag = uriZoomUrls;
						Imagenes.Add(image);
				    }
					
					// Each thumbnail is followed by a 10‑pixel white separator, including the last
					// one.
					foreach (ImageView image in Imagenes) {
						galeria.AddView(image);
						View separ = new View(this){LayoutParameters = new ViewGroup.LayoutParams(10, ViewGroup.LayoutParams.MatchParent)};
		  				separ.SetBackgroundColor(Android.Graphics.Color.White);
						galeria.AddView(separ);	
					}
				}
				else
				{
					// With fewer than two images there are no thumbnails, so the strip is hidden.
					scrollLayout.Visibility = ViewStates.Gone; 
				}
				//FIN Mostramos el resto de las imágenes de menor tamaño
				
				var info_titulo = header.FindViewById<TextView>(Resource.Id.lbl_titulo);
				info_titulo.SetText(info.Titulo, TextView.BufferType.Normal);					
				Typefaces.Set(info_titulo, TF.Segoe);
				
				SetupDescriptionText(header);
				SetupContactFields(header);
				
				// Added as a non-selectable header, so it takes up position 0 in the list but
				// cannot be selected.
				if (InfoListView != null) InfoListView.AddHeaderView(header, null, false);	
				
				MigrationHelpers.LogMigration("ComerciosInfoDetail", "Detail header configured successfully");
			}
			catch (Exception ex)
			{
				// Any failure is only logged. The header may be partly filled or may never be
				// added to the list.
				AppLogManager.AddLog("ComerciosInfoDetail header exception " + ex.Message + "\n" + ex.StackTrace);
			}
		}
		
		void SetupDescriptionText(View header)
		{
			var txtInfo = header.FindViewById<TextView>(Resource.Id.lbl_info);
			// Turns web URLs, phone numbers and email addresses in the description into tappable
			// links.
			txtInfo.AutoLinkMask = Android.Text.Util.MatchOptions.WebUrls|Android.Text.Util.MatchOptions.PhoneNumbers|Android.Text.Util.MatchOptions.EmailAddresses;
			
			var divider = header.FindViewById<View>(Resource.Id.divider);
			Typefaces.Set(txtInfo, TF.SegoeLight);
			
			// With no description, both the text and its divider are hidden.
			if (string.IsNullOrEmpty(info.Texto)) {
				txtInfo.Visibility = ViewStates.Gone;
				divider.Visibility = ViewStates.Gone;
				return;
			}
			
			// Text longer than trimLen starts collapsed. A 350-character text, for example, shows
			// its first 200 characters, an ellipsis and the hint.
			if (info.Texto.Length > trimLen) {
				isTrimed = true;
				textoTrimed = info.Texto.Substring(0, trimLen) + "...\n\n(pulse para leer más)" ;
				txtInfo.SetText(textoTrimed, TextView.BufferType.Normal);
				// Each tap records the current height and swaps the text. It then measures the new
				// text at most the current width with unconstrained height, and animates from the
				// old height to the measured one.
				txtInfo.Click += (sender, e) => {
					isTrimed = !isTrimed;
                    int initialHeight = txtInfo.Height;
                    int widthSpec = View.MeasureSpec.MakeMeasureSpec(txtInfo.Width, MeasureSpecMode.AtMost);
                    int heightSpec = View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);

                    if (isTrimed) {
                    	txtInfo.SetText(textoTrimed, TextView.BufferType.Normal);
					} else {
						txtInfo.SetText(info.Texto, TextView.BufferType.Normal);
					}
					
                    txtInfo.Measure(widthSpec, heightSpec);

                    txtInfo.StartAnimation(new ExpandAnimation (txtInfo,
                                                                initialHeight,
                                                                txtInfo.MeasuredHeight));
				};
			} else {
				isTrimed = false;
				txtInfo.SetText(info.Texto, TextView.BufferType.Normal);
			}
		}
		
		void SetupContactFields(View header)
		{
			// ========== CAMPO TELÉFONO ==========
			var layoutTelefono = header.FindViewById<LinearLayout>(Resource.Id.LayoutTelefono);
			
			if (string.IsNullOrEmpty(info.Telefono)) {
				// A height of 0 together with Invisible makes an empty field take no space. The
				// same pattern is repeated for email, web and address.
				layoutTelefono.LayoutParameters.Height = 0;
				layoutTelefono.Visibility = ViewStates.Invisible;
			} else {
				var txtCampoTelefono = header.FindViewById<TextView>(Resource.Id.lbl_campo_telefono);
				txtCampoTelefono.SetText(info.Telefono, TextView.BufferType.Normal);
				Typefaces.Set(txtCampoTelefono, TF.SegoeLight);
				Typefaces.Set(header.FindViewById<TextView>(Resource.Id.lbl_campo_telefonoTit), TF.Segoe);
			}
			
			// ========== CAMPO EMAIL ==========
			var LayoutCampoEmail = header.FindViewById<LinearLayout>(Resource.Id.LayoutCampoEmail);
			
			if (string.IsNullOrEmpty(info.EMail)) {
				LayoutCampoEmail.LayoutParameters.Height = 0;
				LayoutCampoEmail.Visibility = ViewStates.Invisible;
			} else {
				var txtCampoEmail = header.FindViewById<TextView>(Resource.Id.lbl_campo_email);
				txtCampoEmail.SetText(info.EMail, TextView.BufferType.Normal);
				Typefaces.Set(txtCampoEmail, TF.SegoeLight);
				Typefaces.Set(header.FindViewById<TextView>(Resource.Id.lbl_campo_emailTit), TF.Segoe);
			}
			
			var LayoutCampoPagWeb = header.FindViewById<LinearLayout>(Resource.Id.LayoutCampoPagWeb);
				
			if (string.IsNullOrEmpty(info.Web)) {
				LayoutCampoPagWeb.LayoutParameters.Height = 0;
				LayoutCampoPagWeb.Visibility = ViewStates.Invisible;
			} else {
				var txtCampoPagWeb = header.FindViewById<TextView>(Resource.Id.lbl_campo_pagwb);
				txtCampoPagWeb.SetText(info.Web, TextView.BufferType.Normal);
				Typefaces.Set(txtCampoPagWeb, TF.SegoeLight);
				Typefaces.Set(header.FindViewById<TextView>(Resource.Id.lbl_campo_pagwbTit), TF.Segoe);
			}	
			
			var LayoutCampoDireccion = header.FindViewById<LinearLayout>(Resource.Id.LayoutCampoDireccion);
				
			if (string.IsNullOrEmpty(info.Direccion)) {
				LayoutCampoDireccion.LayoutParameters.Height = 0;
				LayoutCampoDireccion.Visibility = ViewStates.Invisible;
			} else {
				var txtCampoDireccion = header.FindViewById<TextView>(Resource.Id.lbl_campo_direccion);
				txtCampoDireccion.SetText(info.Direccion, TextView.BufferType.Normal);
				Typefaces.Set(txtCampoDireccion, TF.SegoeLight);
				Typefaces.Set(header.FindViewById<TextView>(Resource.Id.lbl_campo_direccionTit), TF.Segoe);
			}	
		}
		
		void SetupActionButtons()
		{
			try {
				// ========== BTN COMPARTIR ==========
				var btnShare = MigrationHelpers.FindViewSafely<ImageButton>(this, "btnCompartir");
				if (btnShare != null) {
					btnShare.Click += (sender, e) => {
						if (Helpers.HayInternet(this)) {
							var alert = new AlertDialog.Builder (this);
							alert.SetTitle("Compartir con");
							alert.SetItems (CompartirItems, CompartirClicked);
							alert.Create ();
							alert.Show ();	
						} else {
							Helpers.Alert(this, "Error", "No hay conexión a Internet", false, res => { });
						} 
					};
				}
				
				// ========== BTN SUSCRIBIRSE ==========
				var btnSuscribirse = MigrationHelpers.FindViewSafely<ImageButton>(this, "btnSuscribirse");
				if (btnSuscribirse != null) {
					// Subscriptions are stored as IDs joined by '#'. Wrapping the value in '#' on
					// both sides means every ID is delimited, so for example "5#12" becomes
					// "#5#12#" and a search for "#12#" cannot match ID 123.
					var notif = "#" + Helpers.GetPrefNotif(this, info.MunicipioID) + "#";
					
					// Actualización de la imagen de suscripción
					if (notif.Contains("#" + info.ID + "#")) {
						btnSuscribirse.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.campana_info_activada));
					}
					
					btnSuscribirse.Click += (sender, e) => {
						// The preference is read again at tap time because it may have changed
						// since the icon was set.
						notif = "#" + Helpers.GetPrefNotif(this, info.MunicipioID) + "#";
						if (notif.Contains("#" + info.ID + "#")) {
							// Unsubscribing works like this: "#5#12#" with ID 12 removed becomes
							// "#5#", which is trimmed to "5". Registration is then redone on a
							// background thread, and the record's unread marks are cleared.
							Helpers.SavePrefNotif(info.MunicipioID, notif.Replace("#" + info.ID + "#", "#").Trim('#'));
							new Thread(() => Helpers.RegisterCGM(this)).Start();
							btnSuscribirse.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.campana_info_desactivada));
			                Helpers.ClearNoLeidosDeInfoMini_Async(info.MunicipioID, info.ID);
						} else {
							Helpers.Alert(this, "Suscribirse a este comercio", "¿Desea suscribirse a las ofertas de este comercio?\n\nSi se subscribe será notificado cada vez que el comercio publique una oferta o cree un nuevo evento.", true, res => {
								if (res == Result.Ok) {
									// Subscribing appends the ID. "#5#" trims to "5" and becomes
									// "5#12". From an empty preference ("##") the result is "#12",
									// which still matches on the next read.
									Helpers.SavePrefNotif(info.MunicipioID, notif.Trim('#') + "#" + info.ID);
									new Thread(() => Helpers.RegisterCGM(this)).Start();
									btnSuscribirse.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.campana_info_activada));
								}
							});
						}
					};
				}
				
				// ========== BTN COMO LLEGAR ==========
				var btnFindUs = MigrationHelpers.FindViewSafely<ImageButton>(this, "btnComoLlegar");
				if (btnFindUs != null) {
					// Without both coordinates the route button is hidden and its width set to 0,
					// so it leaves no gap.
					if (string.IsNullOrEmpty(info.LatGps) || string.IsNullOrEmpty(info.LngGps)) {
						btnFindUs.Visibility = ViewStates.Gone;
						btnFindUs.LayoutParameters.Width = 0;
					} else {
						btnFindUs.Click += (sender, e) => {
							var alert = new AlertDialog.Builder (this);
							alert.SetTitle("Trazar ruta en mapa");
							alert.SetItems (RutaItems, RutaListClicked);
							alert.Create ();
							alert.Show ();
						};
					}
				}
				
				// ========== BTN FAVORITOS ==========
				var btnFavoritos = MigrationHelpers.FindViewSafely<ImageButton>(this, "btnFavoritosFoot");
				if (btnFavoritos != null) {
					// The star icon starts from the stored favorite state.
					isFavorite = Misarex.BL.Managers.FavoritesManager.IsFavorite(info.ID);
					if (isFavorite) {
						btnFavoritos.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.estrella_accion_activa));
					} else {
						btnFavoritos.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.estrella_accion));
					}
					
					btnFavoritos.Click += (sender, e) => {
						// The local flag is flipped first, and then the icon and the stored
						// favorite are updated to match it.
						isFavorite = !isFavorite;
						if (isFavorite) {
							btnFavoritos.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.estrella_accion_activa));
							Misarex.BL.Managers.FavoritesManager.AddFavorite(info.ID);
							Android.Widget.Toast.MakeText(this, "Añadido a Favoritos", Android.Widget.ToastLength.Short).Show();
						} else {
							btnFavoritos.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.estrella_accion));
							Misarex.BL.Managers.FavoritesManager.RemoveFavorite(info.ID);
							Android.Widget.Toast.MakeText(this, "Eliminado de Favoritos", Android.Widget.ToastLength.Short).Show();
						}
					};
				}
				
				MigrationHelpers.LogMigration("ComerciosInfoDetail", "Action buttons configured successfully");
			}
			catch (Exception) {}
		}
		
		void CompartirClicked(object sender, DialogClickEventArgs e) {
			// The handler is chosen by the tapped row's text rather than its index.
			var option = CompartirItems[e.Which];
			if (option == "Facebook") Helpers.PublicarEnFacebook(info, this);
			else if (option == "Twitter") Helpers.PublicarEnTwitter(info, this);
			else if (option == "Google Plus") Helpers.PublicarEnGooglePlus(info, this);
			else if (option == "Whatsapp") Helpers.PublicarEnWhatsApp(info, this);
		}
		
		void RutaListClicked(object sender, DialogClickEventArgs e) {
			var option = RutaItems[e.Which];
			// src stays empty, so saddr is sent with no value and only the destination coordinates
			// are set.
			String src = String.Empty;
			var canal = string.Empty;
			// Maps the dialog index to a directions mode: 0 gives "w", 2 gives "r", and 1 (or
			// anything else) gives "d".
			switch(e.Which) {
				case 0: canal = "w"; break;
				case 2: canal = "r"; break;
				default: canal = "d"; break;
			}
			var uri = Android.Net.Uri.Parse("https://maps.google.com/maps?saddr="+src+"&daddr="+info.LatGps+","+info.LngGps+"&dirflg="+canal+"&sensor=true");
			var intent = new Intent(Android.Content.Intent.ActionView, uri);
			intent.AddFlags(ActivityFlags.NewTask);
			intent.AddCategory(Android.Content.Intent.CategoryLauncher);
			// The intent is sent explicitly to the Google Maps app's activity by package and class
			// name.
			intent.SetClassName("com.google.android.apps.maps","com.google.android.maps.MapsActivity");

			StartActivity(intent);
		}
		
		public void OnImageClick(object sender, EventArgs e)
		{
       		// Opens ImageZoom with the full-size URL stored in the tapped view's Tag. With
       		// NumImages of 0 or less, nothing opens.
       		if (info.NumImages == 1) {
    			var imagen = (ImageView)sender;
                var intent = new Intent(this, typeof(ImageZoom));
                intent.PutExtra("img", imagen.Tag.ToString());
                StartActivity(intent);
       		}
       		else if (info.NumImages > 1){
       			var imagen = (ImageView)sender;
				var intent = new Intent(this, typeof(ImageZoom));
				intent.PutExtra("img", imagen.Tag.ToString());
				StartActivity(intent);
       		}
		}
		
		protected override async void OnResume()
		{
			base.OnResume ();
			try {
				// A new adapter is built on every resume, so the related items are reloaded each
				// time the screen returns to the front.
				var adapter = new GenericListAdapter(this, lng, MunicipioID, InfoID, Misarex.Constants.IdCatGuiaComercial, Resource.Layout.list_item_images_comercios_eventos_oferta);
				await adapter.FillAdapterAsync();
				// Taps index the adapter the list shows, so the new one is kept once it is filled.
				AdInfoList = adapter;
				
				// Ocultar encabezado de eventos si no hay eventos
				if (AdInfoList.Count == 0 && titHeaderEventos != null) {
					titHeaderEventos.Visibility = ViewStates.Gone;
				}

				// Asignar el adaptador a la lista
				if (InfoListView != null) {
					InfoListView.Adapter = AdInfoList;
				}

				// Restaurar estado de la lista
				if (mListState != null && InfoListView != null)
				{
					// Applied after the adapter is set, so the saved position refers to the rows
					// that are actually loaded.
					InfoListView.OnRestoreInstanceState(mListState);
					mListState = null;
				}
				
				MigrationHelpers.LogMigration("ComerciosInfoDetail", "OnResume completed successfully");
			}
			catch (Exception ex)
			{
				// Errors from loading or binding are only logged, and the list keeps whatever
				// adapter it had before.
				AppLogManager.AddLog("ComerciosInfoDetail OnResume exception " + ex.Message + "\n" + ex.StackTrace);
			}
		}
	}
}
