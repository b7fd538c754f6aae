/*
 * Shows the detail screen for one association record, chosen by the InfoID intent extra. The
 * screen has a list header with an image gallery, the title, a description that can be expanded
 * and contact rows, followed by a list of related items filled by GenericListAdapter. OnCreate
 * loads the record, tints the header and footer from the category colour, sets up the list, adds
 * the header through SetupDetailHeader and wires the footer buttons through SetupActionButtons.
 * OnResume then fills and attaches the adapter asynchronously and reapplies any saved scroll
 * position. The info field is shared by every handler, so OnCreate leaves early when the record
 * cannot be loaded.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Misarex.BL;
using Misarex.Droid.Adapters;

using Misarex.Droid.Screens.IdHelpers;
using Square.Picasso;
using AlertDialog = Android.App.AlertDialog;
using Uri = Android.Net.Uri;

namespace Misarex.Droid.Screens
{
	[Activity(Label="Asociaciones", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@android:style/Theme.NoTitleBar")]
	public class AsociacionesInfoDetail : BaseScreen
	{
		/// <summary>
		/// Language code passed to both the category lookup and the list adapter.
		/// </summary>
		protected const string lng = "es";
		/// <summary>
		/// Assigned in OnResume only after the adapter has been filled; item taps index into it
		/// after header rows are subtracted.
		/// </summary>
		protected GenericListAdapter AdInfoList;
		protected ListView InfoListView;
		protected SwipeRefreshLayout swipeRefreshLayout;
		/// <summary>
		/// URL of the main image as loaded, sized to the screen width.
		/// </summary>
		string urlImagen = "";
		/// <summary>
		/// Shortened description shown while the text is collapsed; built once in
		/// SetupDescriptionText.
		/// </summary>
		string textoTrimed = "";
		/// <summary>
		/// CompartirClicked reads the tapped dialog row back from this array by e.Which, so each
		/// entry here is a dialog row and the text that picks the share helper.
		/// </summary>
		string[] CompartirItems = { "Facebook", "Twitter", "Whatsapp" };
		/// <summary>
		/// RutaListClicked maps row 0, 1 and 2 to the direction flags w, d and r, so reordering
		/// these entries changes which travel mode each row requests.
		/// </summary>
		string[] RutaItems = { "A Pie", "En Coche", "En Transporte Público" };
		TextView titHeaderEventos;

		/// <summary>
		/// Both IDs come from intent extras and are -1 when the extra is absent.
		/// </summary>
		protected int MunicipioID;
		protected int InfoID;
		private View header;
		private Misarex.BL.Info info;
		private bool isFavorite;
		/// <summary>
		/// True while the description shows textoTrimed; each tap on the text flips it.
		/// </summary>
		private bool isTrimed;
		/// <summary>
		/// Character cutoff for the description, e.g. a 350-character text shows its first 200
		/// characters plus the hint.
		/// </summary>
		private const int trimLen = 200;

		private const string LIST_STATE = "listState2";
		/// <summary>
		/// Held until OnResume has an adapter to restore against, then cleared.
		/// </summary>
		private IParcelable mListState;

		protected override void OnRestoreInstanceState(Bundle savedInstanceState)
		{
		    base.OnRestoreInstanceState (savedInstanceState);
		    // The state is only stored here and applied in OnResume, after the adapter exists and
		    // the list has rows to scroll to.
		    mListState = savedInstanceState.GetParcelable(LIST_STATE) as IParcelable;
		}

	protected override void OnSaveInstanceState(Bundle outState)
		{
		   base.OnSaveInstanceState (outState);
		   // When the list view could not be found in OnCreate, no list state is saved.
		   if (InfoListView != null) {
		       mListState = InfoListView.OnSaveInstanceState ();
		       outState.PutParcelable (LIST_STATE, mListState);
		   }
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			MunicipioID = Intent.GetIntExtra("MunicipioID", -1);
			InfoID = Intent.GetIntExtra("InfoID", -1);

			SetContentView(Resource.Layout.info);
			
			// Looks up the Asociaciones category for the app's current municipality code; its
			// Color tints the header and footer, and its Nombre labels the back button.
			var categoria = Misarex.BL.Managers.CategoriasManager.GetCategoriaInfo(lng, (int)TipoInfo.Asociaciones, ((MisarexApp)this.Application).CodigoMuni);
			if (!String.IsNullOrEmpty(categoria.Color))
			{
				
				
				View headerView = MigrationHelpers.FindViewSafely<View>(this, "header");
				View footerView = MigrationHelpers.FindViewSafely<View>(this, "footer");
				// The colour is stored without a leading '#', which ParseColor needs, e.g.
				// "FF8800" becomes "#FF8800".
				if (headerView != null) headerView.SetBackgroundColor(Color.ParseColor("#" + categoria.Color));
				if (footerView != null) footerView.SetBackgroundColor(Color.ParseColor("#" + categoria.Color));
				
			}

			info = Misarex.BL.Managers.InfoManager.GetInfo(InfoID);
			
			// Every later step dereferences info, so the screen is closed and OnCreate returns
			// before any of them run.
			if (info == null)
			{ OnBackPressed(); return; }

			#region Configuración de RefreshableListView.
			
			// Configurar el swipe refresh
			swipeRefreshLayout = MigrationHelpers.SetupSwipeRefreshLayout(this, "swipeRefreshLayout", OnRefreshActivated);

			// Configurar el ListView
			InfoListView = MigrationHelpers.SetupListView(this, "lista", swipeRefreshLayout);
			
			// Configurar el clic en items de la lista
			if (InfoListView != null)
			{
				InfoListView.ItemClick += (sender, e) =>
				{
					// Ajustar por el header
					int adjustedPosition = e.Position - (InfoListView.HeaderViewsCount > 0 ? InfoListView.HeaderViewsCount : 0);

					// Taps on the header produce a negative index and are ignored.
					if (adjustedPosition >= 0 && adjustedPosition < AdInfoList.Count)
					{
						var ev = AdInfoList[adjustedPosition];
						var intent = new Intent(this, typeof(AsociacionesEventoInfoScreen));
						// Opens the related item's screen, passing its id under the same InfoID
						// key this screen reads.
						intent.PutExtra("InfoID", ev.id);
						StartActivity(intent);
					}
				};
			}

			#endregion
			
			// Runs after the list view exists, because the header is added to it here, before
			// OnResume sets the adapter.
			SetupDetailHeader();
						
			SetupActionButtons();

			Button btnAtras = MigrationHelpers.FindViewSafely<Android.Widget.Button>(this, "btnAtras");
			if (btnAtras != null)
			{
				btnAtras.Text = categoria.Nombre;
				btnAtras.Click += delegate
				{
					OnBackPressed();
				};
				
				Typefaces.Set(btnAtras, TF.BebasNeue, TypefaceStyle.Normal);
			}

			ConfigCabecera(this.LocalClassName);

			// Marks the record as read the first time it is opened.
			if (!info.Leido)
			{
				Misarex.Core.Helpers.SetInfoToLeido(info);
			}
			
			MigrationHelpers.LogMigration("AsociacionesInfoDetail", "OnCreate completed successfully");
		}

		private void OnRefreshActivated(object sender, EventArgs e)
		{
			// Without a connection the refresh spinner is simply stopped and nothing is reloaded.
			if (Helpers.HayInternet(this))
			{
				// The callback always stops the spinner. On success the activity finishes and
				// restarts with the same intent so that OnCreate reloads the refreshed data, and
				// OverridePendingTransition(0, 0) removes the transition so the restart looks like
				// an in-place refresh.
				BL.Managers.UpdateManager.RefreshDataFromServer(0, Misarex.Constants.TimeoutOnline, false, "PullToRefresh", arg =>
				{
					if (swipeRefreshLayout != null)
						swipeRefreshLayout.Refreshing = false;
					if (arg.Success)
					{
						this.Finish();
						StartActivity(this.Intent);
						OverridePendingTransition(0, 0);
					}
				});
			}
			else
			{
				if (swipeRefreshLayout != null)
					swipeRefreshLayout.Refreshing = false;
			}
		}

		private void SetupDescriptionText(View header)
		{
			var txtInfo = header.FindViewById<TextView>(Resource.Id.txtInfo);
			// Turns URLs, e-mail addresses and phone numbers in the description into tappable
			// links.
			txtInfo.AutoLinkMask = Android.Text.Util.MatchOptions.All;
			var separator = header.FindViewById<View>(Resource.Id.separator_contact);

			Typefaces.Set(txtInfo, TF.SegoeLight, TypefaceStyle.Normal);

			// An empty description hides both the text and the separator below it.
			if (info.Texto.Length == 0)
			{
				txtInfo.Visibility = ViewStates.Gone;
				separator.Visibility = ViewStates.Gone;
			}
			else if (info.Texto.Length > trimLen)
			{
				isTrimed = true;
				// The first trimLen characters are followed by a tap hint, e.g. 200 characters +
				// "..." + the hint.
				textoTrimed = info.Texto.Substring(0, trimLen) + "...\n\n(pulse para leer más)";
				 txtInfo.SetText(textoTrimed, TextView.BufferType.Normal);
				// The toggle is attached only when the text was trimmed, so short texts are not
				// clickable.
				txtInfo.Click += delegate
				{
					isTrimed = !isTrimed;
					// Measures at the current width with unbounded height so that MeasuredHeight
					// gives the full height of whichever text is set next.
					int widthSpec = View.MeasureSpec.MakeMeasureSpec(txtInfo.Width, MeasureSpecMode.AtMost);
					int heightSpec = View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
					// Captured before the text is swapped so the animation starts from the height
					// shown on screen.
					int origHeight = txtInfo.Height;
					if (isTrimed)
						txtInfo.SetText(textoTrimed, TextView.BufferType.Normal);
					else
						txtInfo.SetText(info.Texto, TextView.BufferType.Normal);
					
					// Measuring must follow SetText so the target height matches the new text;
					// ExpandAnimation then animates from origHeight to that height.
					txtInfo.Measure(widthSpec, heightSpec);
					txtInfo.StartAnimation(new ExpandAnimation(txtInfo, origHeight, txtInfo.MeasuredHeight));
				};
			}
			else
			{
				isTrimed = false;
				txtInfo.SetText(info.Texto, TextView.BufferType.Normal);
			}
		}
		
		private void SetupContactFields(View header)
		{
			var wrapTelefono = header.FindViewById<LinearLayout>(Resource.Id.wrap_telefono);
			if (String.IsNullOrEmpty(info.Telefono))
			{
				// Invisible alone still reserves the row's space, so the height is also forced to 0
				// to collapse it. The same pattern is used for email, web and address.
				wrapTelefono.LayoutParameters.Height = 0;
				wrapTelefono.Visibility = ViewStates.Invisible;
			}
			else
			{
				var txtTelefono = header.FindViewById<TextView>(Resource.Id.txtInfoTelefono);
				txtTelefono.SetText(info.Telefono, TextView.BufferType.Normal);
				Typefaces.Set(txtTelefono, TF.SegoeLight, TypefaceStyle.Normal);
				// Row titles use the regular Segoe face and values use SegoeLight; the email, web
				// and address rows follow the same scheme.
				var tit1 = header.FindViewById<TextView>(Resource.Id.txtDialog1);
				Typefaces.Set(tit1, TF.Segoe, TypefaceStyle.Normal);
			}

			var wrapEmail = header.FindViewById<LinearLayout>(Resource.Id.wrap_email);
			if (String.IsNullOrEmpty(info.EMail))
			{
				wrapEmail.LayoutParameters.Height = 0;
				wrapEmail.Visibility = ViewStates.Invisible;
			}
			else
			{
				var txtEMail = header.FindViewById<TextView>(Resource.Id.txtInfoEMail);
				txtEMail.SetText(info.EMail, TextView.BufferType.Normal);
				Typefaces.Set(txtEMail, TF.SegoeLight, TypefaceStyle.Normal);
				var tit2 = header.FindViewById<TextView>(Resource.Id.txtDialog2);
				Typefaces.Set(tit2, TF.Segoe, TypefaceStyle.Normal);
			}

			var wrapWeb = header.FindViewById<LinearLayout>(Resource.Id.wrap_web);
			if (String.IsNullOrEmpty(info.Web))
			{
				wrapWeb.LayoutParameters.Height = 0;
				wrapWeb.Visibility = ViewStates.Invisible;
			}
			else
			{
				var txtWeb = header.FindViewById<TextView>(Resource.Id.txtInfoWeb);
				txtWeb.SetText(info.Web, TextView.BufferType.Normal);
				Typefaces.Set(txtWeb, TF.SegoeLight, TypefaceStyle.Normal);
				var tit3 = header.FindViewById<TextView>(Resource.Id.txtDialog3);
				Typefaces.Set(tit3, TF.Segoe, TypefaceStyle.Normal);
			}

			var wrapDireccion = header.FindViewById<LinearLayout>(Resource.Id.wrap_direccion);
			if (String.IsNullOrEmpty(info.Direccion))
			{
				wrapDireccion.LayoutParameters.Height = 0;
				wrapDireccion.Visibility = ViewStates.Invisible;
			}
			else
			{
				var txtDireccion = header.FindViewById<TextView>(Resource.Id.txtInfoDireccion);
				txtDireccion.SetText(info.Direccion, TextView.BufferType.Normal);
				Typefaces.Set(txtDireccion, TF.SegoeLight, TypefaceStyle.Normal);
				var tit4 = header.FindViewById<TextView>(Resource.Id.txtDialog4);
				Typefaces.Set(tit4, TF.Segoe, TypefaceStyle.Normal);
			}
		}

		void CompartirClicked(object sender, DialogClickEventArgs e)
		{
			// e.Which is the tapped row index in CompartirItems, and its text selects the share
			// helper that receives info.
			var item = CompartirItems[e.Which];
			switch (item)
			{
				case "Facebook":
					Helpers.PublicarEnFacebook(info, this);
					break;
				case "Twitter":
					Helpers.PublicarEnTwitter(info, this);
					break;
				case "Google Plus":
					Helpers.PublicarEnGooglePlus(info, this);
					break;
				case "Whatsapp":
					Helpers.PublicarEnWhatsApp(info, this);
					break;
				default:
					break;
			}
		}

		void RutaListClicked(object sender, DialogClickEventArgs e)
		{
			var ruta = this.RutaItems[e.Which];
			string origen = string.Empty;
			var opc = string.Empty;
			// Row index to direction flag: 0 gives w, 1 gives d, 2 gives r, and any other index
			// falls back to d.
			switch (e.Which)
			{
				case 0:
					opc = "w";
					break;
				case 1:
					opc = "d";
					break;
				case 2:
					opc = "r";
					break;
				default:
					opc = "d";
					break;
			}
			// Builds a Google Maps directions URL with an empty origin and the record's
			// coordinates as the destination, e.g. daddr=42.1,-1.5&dirflg=w for walking.
			Uri uri = Uri.Parse("https://maps.google.com/maps?saddr="+origen+"&daddr=" + info.LatGps + "," + info.LngGps + "&dirflg=" +opc+ "&sensor=true");
			Intent intent = new Intent(Intent.ActionView, uri);
			intent.AddFlags(ActivityFlags.NewTask);
			intent.AddCategory(Intent.CategoryLauncher);
			// Sends the intent explicitly to the Google Maps app activity rather than letting the
			// system choose a handler.
			intent.SetClassName("com.google.android.apps.maps", "com.google.android.maps.MapsActivity");
			StartActivity(intent);
		}

		

		// Manejador para el evento Click en cualquier imagen.
		public void OnImageClick(object sender, EventArgs e)
		{
			if (info.NumImages == 1)
			{
				// Tag holds the zoom URL set in SetupDetailHeader, which lacks the size parameter,
				// and it is passed to ImageZoom as "img".
				string ima = ((ImageView)sender).Tag.ToString();
				var intent = new Intent(this, typeof(ImageZoom));
				intent.PutExtra("img", ima);
				this.StartActivity(intent);
			}
			else if (this.info.NumImages > 1)
			{
				string ima = ((ImageView)sender).Tag.ToString();
				var intent = new Intent(this, typeof(ImageZoom));
				intent.PutExtra("img", ima);
				this.StartActivity(intent);
			}
		}

		protected override async void OnResume()
		{
			base.OnResume();
			try
			{
				// Builds a new adapter on every resume for this record's municipality and ID and
				// the Asociaciones type.
				var adapter = new GenericListAdapter(this, lng, MunicipioID, InfoID, (int)TipoInfo.Asociaciones, Resource.Layout.list_item_images_asoc_eventos_bando, "", 0, 0);
				await adapter.FillAdapterAsync();
				// Taps index the adapter the list shows, so the new one is kept once it is filled.
				AdInfoList = adapter;
				// Hides the heading for related items when there are none.
				if (AdInfoList.Count == 0 && titHeaderEventos != null) titHeaderEventos.Visibility = ViewStates.Gone;
				if (InfoListView != null)
					InfoListView.Adapter = AdInfoList;

				// Restoring after the adapter is attached gives the saved scroll position rows to
				// land on; clearing it stops later resumes from jumping back.
				if ((mListState != null) && (InfoListView != null))
				{
					InfoListView.OnRestoreInstanceState(mListState);
					mListState = null;
				}
				
				MigrationHelpers.LogMigration("AsociacionesInfoDetail", "OnResume completed successfully");
			}
			catch (Exception ex)
			{
				// Any failure is logged with its message and stack trace, and the screen stays
				// open.
				Misarex.BL.Managers.AppLogManager.AddLog("AsociacionesInfoDetail OnResume exception " + ex.Message + "\n" + ex.StackTrace);
			}
		}
		private void SetupDetailHeader()
		{
			try
			{
				// Inflated with no parent; it is added to the list as a header at the end.
				header = View.Inflate(this, Resource.Layout.info_detail_header, null);
				
				#region Galería de Imágenes.
				
				var imgDet = header.FindViewById<ImageView>(Resource.Id.detailImage);
				var imgScroll = header.FindViewById<HorizontalScrollView>(Resource.Id.scrollImages);
				var imgGallery = header.FindViewById<LinearLayout>(Resource.Id.galleryImages);
				titHeaderEventos = header.FindViewById<TextView>(Resource.Id.titHeaderEventos);
				
				// Image 1 is the main image, requested with mw set to the screen width in pixels;
				// the Tag keeps the same URL without mw for zooming.
				if (info.NumImages >= 1)
				{
					urlImagen = Misarex.Core.Helpers.GetHost() + "/Images.ashx?id2=" + info.ID.ToString() + "&id4=1&v=" + info.VGallery.ToString() + "&mw=" + this.Resources.DisplayMetrics.WidthPixels.ToString();
					Picasso.With(this).Load(urlImagen).Into(imgDet);
					var urlZoom = Misarex.Core.Helpers.GetHost() + "/Images.ashx?id2=" + info.ID.ToString() + "&id4=1&v=" + info.VGallery.ToString();
					imgDet.Tag = urlZoom;
					imgDet.Click += OnImageClick;
				}
				else
				{
					imgDet.Visibility = ViewStates.Gone;
					imgScroll.Visibility = ViewStates.Gone;
				}

				// Images 2 through NumImages go into the horizontal gallery, e.g. NumImages 4
				// gives three thumbnails with id4 set to 2, 3 and 4, each requested at mh =
				// dpToPx(120).
				if (info.NumImages >= 2)
				{
					var lista = new List<ImageView>();
					for (int i = 2; i <= info.NumImages; i++)
					{
						DynWidthImageView image = new DynWidthImageView(this);
						image.SetAdjustViewBounds(true);
						image.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent);
						image.SetScaleType(ImageView.ScaleType.CenterCrop);
						image.Click += OnImageClick;
						var url = Misarex.Core.Helpers.GetHost() + "/Images.ashx?id2=" + info.ID.ToString() + "&id4=" + i.ToString() + "&v=" + info.VGallery.ToString() + "&mh=" + Helpers.dpToPx(120);
						Picasso.With(this).Load(url).Into(image);
						var urlZoom = Misarex.Core.Helpers.GetHost() + "/Images.ashx?id2=" + info.ID.ToString() + "&id4=" + i.ToString() + "&v=" + info.VGallery.ToString();
						image.Tag = urlZoom;
						lista.Add(image);
					}
					// Each thumbnail is followed by a 10-pixel white spacer.
					foreach (var elem in lista)
					{
						imgGallery.AddView(elem);
						var separator = new View(this) { LayoutParameters = new ViewGroup.LayoutParams(10, ViewGroup.LayoutParams.MatchParent) };
						separator.SetBackgroundColor(Color.White);
						imgGallery.AddView(separator);
					}
				}
				else
				{
					// With exactly one image the gallery row is hidden; with none, the branch
					// above has already hidden it along with the main image.
					imgScroll.Visibility = ViewStates.Gone;
				}
				
				#endregion

				#region Tipo, Telefono, E-Mail, Web, Dirección

				// Título
				var tipo = header.FindViewById<TextView>(Resource.Id.txtDetailTipo);
				tipo.SetText(info.Titulo, TextView.BufferType.Normal);
				Typefaces.Set(tipo, TF.Segoe, TypefaceStyle.Normal);
				
				// Descripción 
				SetupDescriptionText(header);
				
				// Campos de contacto
				SetupContactFields(header);

				#endregion
				
				// The false argument makes the header non-selectable, so it does not act as a list
				// item.
				if (InfoListView != null) 
					InfoListView.AddHeaderView(header, null, false);

				MigrationHelpers.LogMigration("AsociacionesInfoDetail", "Detail header configured successfully");
			}
			catch (Exception)
			{
			}
		}

		private void SetupActionButtons()
		{
			try
			{
				// Compartir
				var btnCompartir = MigrationHelpers.FindViewSafely<ImageButton>(this, "btnCompartir");
				if (btnCompartir != null)
				{
					btnCompartir.Click += (sender, e) =>
					{
						if (Helpers.HayInternet(this))
						{
							AlertDialog.Builder builder = new AlertDialog.Builder(this);
							builder.SetTitle("Compartir con");
							builder.SetItems(CompartirItems, CompartirClicked);
							builder.Create();
							builder.Show();
						}
						else
						{
							Helpers.Alert(this, "Error", "No hay conexión a Internet", false, res =>
							{
							});
						}
					};
				}

				// Suscribirse
				var btnSuscribirse = MigrationHelpers.FindViewSafely<ImageButton>(this, "btnSuscribirse");
				if (btnSuscribirse != null)
				{
					// Subscriptions are a '#'-separated ID list per municipality. Wrapping it in
					// '#' makes Contains match whole IDs, e.g. "12#345" becomes "#12#345#", which
					// matches "#345#" but not "#34#".
					var notif = "#" + Helpers.GetPrefNotif(this, info.MunicipioID) + "#";
					if (notif.Contains("#" + info.ID.ToString() + "#"))
					{
						// The bell starts active when this record is already in the subscription
						// list.
						btnSuscribirse.SetImageDrawable(this.Resources.GetDrawable(Resource.Drawable.bell_active));
					}

					btnSuscribirse.Click += (sender, e) =>
					{
						// Re-read on each click so the check uses the current preference.
						notif = "#" + Helpers.GetPrefNotif(this, info.MunicipioID) + "#";

						if (notif.Contains("#" + info.ID.ToString() + "#"))
						{ // Desuscribirse
							// Removal trace for ID 345: "#12#345#" becomes "#12#" and then "12"
							// after trimming.
							Helpers.SavePrefNotif(info.MunicipioID, notif.Replace("#" + info.ID.ToString() + "#", "#").Trim('#'));
							// After every subscription change the registration runs on a
							// background thread.
							new Thread(() => Helpers.RegisterCGM(this)).Start();
							btnSuscribirse.SetImageDrawable(this.Resources.GetDrawable(Resource.Drawable.bell_inactive));
							// Hacer no leídas las notificaciones
							Helpers.ClearNoLeidosDeInfoMini_Async(info.MunicipioID, info.ID);
						}
						else
						{ // Suscribirse
							Helpers.Alert(this, "Suscribirse a esta Asociación", "¿Desea suscribirse a las notificaciones de esta asociación?\n\nSi se subscribe será notificado cada vez que la asociación publique un bando o cree un nuevo evento.", true, res =>
							{
								if (res == Result.Ok)
								{
									// Addition trace for ID 345: "#12#" is trimmed to "12" and
									// becomes "12#345".
									Helpers.SavePrefNotif(info.MunicipioID, notif.Trim('#') + "#" + info.ID.ToString());
									new Thread(() => Helpers.RegisterCGM(this)).Start();
									btnSuscribirse.SetImageDrawable(this.Resources.GetDrawable(Resource.Drawable.bell_active));
								}
							});
						}
					};
				}

				// Cómo llegar
				var btnComoLlegar = MigrationHelpers.FindViewSafely<ImageButton>(this, "btnComoLlegar");
				if (btnComoLlegar != null)
				{
					// Directions need both coordinates; otherwise the button is hidden and its
					// width set to 0.
					if (String.IsNullOrEmpty(info.LatGps) || String.IsNullOrEmpty(info.LngGps))
					{
						btnComoLlegar.Visibility = ViewStates.Gone;
						btnComoLlegar.LayoutParameters.Width = 0;
					}
					else
					{
						btnComoLlegar.Click += (sender, e) =>
						{
							AlertDialog.Builder builder = new AlertDialog.Builder(this);
							builder.SetTitle("Trazar ruta en mapa");
							builder.SetItems(RutaItems, RutaListClicked);
							builder.Create();
							builder.Show();
						};
					}
				}

				// Favoritos
				var btnFavoritosFoot = MigrationHelpers.FindViewSafely<ImageButton>(this, "btnFavoritosFoot");
				if (btnFavoritosFoot != null)
				{
					// The star starts from the stored favourite state; each click flips the local
					// flag and then writes the change to FavoritesManager.
					isFavorite = BL.Managers.FavoritesManager.IsFavorite(info.ID);
					if (isFavorite)
						btnFavoritosFoot.SetImageDrawable(this.Resources.GetDrawable(Resource.Drawable.icon_star_orange));
					else
						btnFavoritosFoot.SetImageDrawable(this.Resources.GetDrawable(Resource.Drawable.icon_star_white));

					btnFavoritosFoot.Click += (sender, e) =>
					{
						isFavorite = !isFavorite;
						if (isFavorite)
						{
							btnFavoritosFoot.SetImageDrawable(this.Resources.GetDrawable(Resource.Drawable.icon_star_orange));
							BL.Managers.FavoritesManager.AddFavorite(info.ID);
							Toast.MakeText(this, "Añadido a Favoritos", ToastLength.Short).Show();
						}
						else
						{
							btnFavoritosFoot.SetImageDrawable(this.Resources.GetDrawable(Resource.Drawable.icon_star_white));
							BL.Managers.FavoritesManager.RemoveFavorite(info.ID);
							Toast.MakeText(this, "Eliminado de Favoritos", ToastLength.Short).Show();
						}
					};
				}
				
				MigrationHelpers.LogMigration("AsociacionesInfoDetail", "Action buttons configured successfully");
			}
			catch (Exception)
			{
			}
		}
	}
}
