/*
 * Shows the details of one contact entry, whose ID arrives in the intent, and styles the screen
 * with the colour and name of the contacts category. OnCreate loads the entry into the info field,
 * fills the header, image area, text and contact rows, and wires one action button per contact
 * field. Rows and buttons whose field is empty are collapsed. Click handlers, the route dialog
 * (RutaListClicked) and OnImageClick read the same info object after OnCreate has loaded it.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Webkit;
using Android.Text;
using Android.Text.Style;
using Android.Text.Util;

using Square.Picasso;
using Android.Graphics;

using Misarex.BL.Managers;

namespace Misarex.Droid.Screens
{
	/// <summary>
	/// Locked to portrait with the platform's no-title-bar theme; the layout supplies its own
	/// header bar.
	/// </summary>
	[Activity(ScreenOrientation=ScreenOrientation.Portrait, Label = "ContactosInfoDetail", Theme = "@android:style/Theme.NoTitleBar")]
	public class ContactosInfoDetail : BaseScreen
	{
		protected ListView MenuListView;
		protected int InfoID;

		/// <summary>
		/// Index order matters: RutaListClicked maps 0 to "w", 2 to "r" and anything else, here
		/// index 1, to "d".
		/// </summary>
		string[] RutaItems = new string[] { "A Pie", "En Coche", "En Transporte Público" };

		/// <summary>
		/// Set once in OnCreate and read later by every click handler, so the handlers assume it is
		/// non-null.
		/// </summary>
		Misarex.BL.Info info;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView (Resource.Layout.ContactosInfoDetail);

            Misarex.BL.CategoriaInfo ci = CategoriasManager.GetCategoriaInfo("es", Misarex.Constants.IdCatContactos, ((MisarexApp)Application).CodigoMuni);

			// The category colour is stored without a leading '#', so one is prepended before
			// parsing; an empty colour keeps the layout's default backgrounds.
			if (!string.IsNullOrEmpty (ci.Color))
			{
				this.FindViewById (Resource.Id._headerBarColor).SetBackgroundColor (Color.ParseColor ("#" + ci.Color));
				this.FindViewById (Resource.Id._pieColor).SetBackgroundColor (Color.ParseColor ("#" + ci.Color));
			}
		
			
			// Falls back to -1 when the caller passed no ID; whatever GetInfo returns for it, a
			// null result closes the screen below.
			this.InfoID = Intent.GetIntExtra ("InfoID", -1);

			info = InfoManager.GetInfo (this.InfoID);

			if (info == null)
			{
				// Returning here skips all view setup, so nothing after this point has to handle a
				// missing entry.
				OnBackPressed();
				return;
			}

			Button btCategorias = FindViewById<Button>(Resource.Id.btCabecera);
			btCategorias.Text = ci.Nombre;
			btCategorias.Click += (sender, e) => {
				OnBackPressed();
			};
			Typefaces.Set (btCategorias, TF.BebasNeue, TypefaceStyle.Normal);

			ImageView largeImage = this.FindViewById<ImageView> (Resource.Id.ivItemLarge);

			HorizontalScrollView hScrollView = this.FindViewById<HorizontalScrollView> (Resource.Id.hScrollView);

			LinearLayout imagesLayout = this.FindViewById<LinearLayout> (Resource.Id.gallery);

			// Zero images hides both image views, one image uses the single large view, and more
			// than one builds a scrolling thumbnail strip.
			if (info.NumImages > 0)
			{
				if (info.NumImages > 1)
				{
					List<ImageView> imagesList = new List<ImageView>();
		
					// Image indexes are 1-based: NumImages 3 requests id4=1, 2 and 3.
					for (int i =1; i <= info.NumImages; i++)
					{
						DynWidthImageView imageView = new DynWidthImageView(this);
						imageView.SetAdjustViewBounds(true);
						imageView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent);
						imageView.SetScaleType(ImageView.ScaleType.CenterCrop);
						imageView.Click += OnImageClick;
		
						// The thumbnail request adds mw, the pixel size of 120 dp, while the Tag
						// URL below leaves it out so the zoom screen gets the unsized image.
						string imgURLThumb = Misarex.Core.Helpers.GetHost () + "/Images.ashx?id2=" + info.ID.ToString () + "&id4=" + i.ToString () + "&v=" + info.VGallery.ToString () + "&mw=" + Helpers.dpToPx (120).ToString ();
						Picasso.With (this).Load (imgURLThumb).Into (imageView);
		
						string imgURL = Misarex.Core.Helpers.GetHost () + "/Images.ashx?id2=" + info.ID.ToString () + "&id4=" + i.ToString () + "&v=" + info.VGallery.ToString ();
						imageView.Tag = imgURL;
		
						imagesList.Add (imageView);
					}
		
					// Each thumbnail is followed by a 1-pixel-wide empty View as a gap, so N
					// images add 2N children to the strip.
					foreach (ImageView iv in imagesList) {
						imagesLayout.AddView (iv);
						// separator
						imagesLayout.AddView (new View (this) { LayoutParameters = new ViewGroup.LayoutParams (1, ViewGroup.LayoutParams.MatchParent) });
					}
		
					largeImage.Visibility = ViewStates.Gone;
				} 
				else
				{
					// only one image
					string imgURL = Misarex.Core.Helpers.GetHost() + "/Images.ashx?id2=" + info.ID.ToString () + "&id4=1&v=" + info.VGallery.ToString () + "&mw=" + this.Resources.DisplayMetrics.WidthPixels.ToString ();
					Picasso.With (this).Load (imgURL).Into (largeImage);

					string imgURLZoom = Misarex.Core.Helpers.GetHost() + "/Images.ashx?id2=" + info.ID.ToString () + "&id4=1&v=" + info.VGallery.ToString ();
					largeImage.Tag = imgURLZoom;
					largeImage.Click += OnImageClick;

					hScrollView.Visibility = ViewStates.Gone;
				}
			} 
			else
			{
				largeImage.Visibility = ViewStates.Gone;
				hScrollView.Visibility = ViewStates.Gone;
			}

			TextView tvTitulo = this.FindViewById<TextView> (Resource.Id.tvTituloDetalle);
			tvTitulo.SetText(info.Titulo, TextView.BufferType.Normal);
			Typefaces.Set (tvTitulo, TF.Segoe, TypefaceStyle.Normal);

			TextView tvTexto = this.FindViewById<TextView> (Resource.Id.tvTexto);
			Typefaces.Set (tvTexto, TF.SegoeLight, TypefaceStyle.Normal);

			#region Texto campos editables

			LinearLayout layoutTel = this.FindViewById<LinearLayout> (Resource.Id._contactoTELEFONO);
			if (string.IsNullOrEmpty (info.Telefono)) {
				// Invisible alone would still reserve the row's space; forcing the height to 0
				// collapses it as well.
				layoutTel.LayoutParameters.Height = 0;
				layoutTel.Visibility = ViewStates.Invisible;
			}
			else
			{
				TextView tvTel = this.FindViewById<TextView> (Resource.Id.tvTELEFONO);
				tvTel.SetText (info.Telefono, TextView.BufferType.Normal);
				Typefaces.Set (tvTel, TF.SegoeLight, TypefaceStyle.Normal);

				TextView tvTelTag = this.FindViewById<TextView> (Resource.Id.tvTELEFONOTag);
				Typefaces.Set (tvTelTag, TF.Segoe, TypefaceStyle.Normal);
			}

			LinearLayout layoutEmail = this.FindViewById<LinearLayout> (Resource.Id._contactoEMAIL);
			if (string.IsNullOrEmpty (info.EMail)) {
				layoutEmail.LayoutParameters.Height = 0;
				layoutEmail.Visibility = ViewStates.Invisible;
			}
			else
			{
				TextView tvEmail = this.FindViewById<TextView> (Resource.Id.tvEMAIL);
				tvEmail.SetText (info.EMail, TextView.BufferType.Normal);
				Typefaces.Set (tvEmail, TF.SegoeLight, TypefaceStyle.Normal);

				TextView tvEmailTag = this.FindViewById<TextView> (Resource.Id.tvEMAILTag);
				Typefaces.Set (tvEmailTag, TF.Segoe, TypefaceStyle.Normal);
			}

			LinearLayout layoutWeb = this.FindViewById<LinearLayout> (Resource.Id._contactoWEB);
			if (string.IsNullOrEmpty (info.Web)) {
				layoutWeb.LayoutParameters.Height = 0;
				layoutWeb.Visibility = ViewStates.Invisible;
			}
			else
			{
				TextView tvWeb = this.FindViewById<TextView> (Resource.Id.tvWEB);
				tvWeb.SetText (info.Web, TextView.BufferType.Normal);
				Typefaces.Set (tvWeb, TF.SegoeLight, TypefaceStyle.Normal);

				TextView tvWebTag = this.FindViewById<TextView> (Resource.Id.tvWEBTag);
				Typefaces.Set (tvWebTag, TF.Segoe, TypefaceStyle.Normal);
			}

			LinearLayout layoutDireccion = this.FindViewById<LinearLayout> (Resource.Id._contactoDIRECCION);
			if (string.IsNullOrEmpty (info.Direccion)) {
				layoutDireccion.LayoutParameters.Height = 0;
				layoutDireccion.Visibility = ViewStates.Invisible;
			}
			else
			{
				TextView tvDireccion = this.FindViewById<TextView> (Resource.Id.tvDIRECCION);
				tvDireccion.SetText (info.Direccion, TextView.BufferType.Normal);
				Typefaces.Set (tvDireccion, TF.SegoeLight, TypefaceStyle.Normal);

				TextView tvDireccionTag = this.FindViewById<TextView> (Resource.Id.tvDIRECCIONTag);
				Typefaces.Set (tvDireccionTag, TF.Segoe, TypefaceStyle.Normal);
			}

			#endregion

			// The mask is set before the text so links in it are detected when SetText runs.
			tvTexto.AutoLinkMask = MatchOptions.All;
			tvTexto.SetText(info.Texto, TextView.BufferType.Normal);

			#region Action Buttons

			var _mailBtn = FindViewById<ImageButton>(Resource.Id.buttonMail);
			if (string.IsNullOrEmpty (info.EMail)) {
				// Gone plus zero width keeps the remaining buttons packed together.
				_mailBtn.Visibility = ViewStates.Gone;
				_mailBtn.LayoutParameters.Width = 0;
			}
			else
			{
				_mailBtn.Click +=  (sender, e) => {
					Intent emailIntent = new Intent(Android.Content.Intent.ActionSend);
					emailIntent.PutExtra(Android.Content.Intent.ExtraEmail, new string[] { info.EMail });
					emailIntent.SetType("text/plain");
					emailIntent.PutExtra(Android.Content.Intent.ExtraSubject, "Nuevo mensaje");	
				
					// A chooser lets the user pick the mail app; the recipient and a fixed subject
					// are prefilled.
					this.StartActivity (Intent.CreateChooser(emailIntent, "Enviar email..."));
				};
			}

			var _viewBtn = FindViewById<ImageButton>(Resource.Id.buttonView);
			// Both coordinates are needed for the route URL, so either one missing hides the
			// button.
			if (string.IsNullOrEmpty (info.LatGps) || string.IsNullOrEmpty (info.LngGps)) {
				_viewBtn.Visibility = ViewStates.Gone;
				_viewBtn.LayoutParameters.Width = 0;
			}
			else
			{
				_viewBtn.Click +=  (sender, e) => {

					AlertDialog.Builder builder = new AlertDialog.Builder(this);
					builder.SetTitle("Trazar ruta en mapa");
					// Picking an item closes the dialog and calls RutaListClicked with the chosen
					// index.
					builder.SetItems(RutaItems, RutaListClicked);
					builder.Create();
					builder.Show ();
				};
			}

			var _webBtn = FindViewById<ImageButton>(Resource.Id.buttonWeb);
			if (string.IsNullOrEmpty (info.Web)) {
				_webBtn.Visibility = ViewStates.Gone;
				_webBtn.LayoutParameters.Width = 0;
			}
			else
			{
				_webBtn.Click +=  (sender, e) => {
					Android.Net.Uri webpage = Android.Net.Uri.Parse(info.Web);
					Intent webIntent = new Intent(Intent.ActionView, webpage);
					this.StartActivity (webIntent);
				};
			}

			var _phoneBtn = FindViewById<ImageButton>(Resource.Id.buttonPhone);
			if (string.IsNullOrEmpty (info.Telefono)) {
				_phoneBtn.Visibility = ViewStates.Gone;
				_phoneBtn.LayoutParameters.Width = 0;
			}
			else
			{
				_phoneBtn.Click +=  (sender, e) => {
					// Spaces, dots and dashes are stripped, so "986 12.34-56" becomes
					// "tel:986123456".
					Android.Net.Uri phone = Android.Net.Uri.Parse("tel:" + info.Telefono.Replace(" ", "").Replace(".", "").Replace("-", ""));
					Intent callIntent = new Intent(Intent.ActionView,phone);
					this.StartActivity (callIntent);
				};
			}

			var _instagramBtn = FindViewById<ImageButton>(Resource.Id.buttonInstagram);
			// Unlike the other action buttons, this one is always wired, whatever fields the entry
			// has.
			_instagramBtn.Click +=  (sender, e) => {
				Helpers.PublicarEnWhatsApp(info, this);
			};
			#endregion

            ConfigCabecera(base.LocalClassName);

		}

		private void RutaListClicked(object sender, DialogClickEventArgs e)
		{
			string item = RutaItems [e.Which];
			string meUbic = string.Empty;

			string modo = string.Empty;
			switch (e.Which)
			{
				case 0:
					modo = "w";
					break;
				case 2:
					modo = "r";
					break;
				default:
					modo = "d";
					break;
			}
			
			// Only the destination coordinates and travel mode vary; saddr is sent empty.
			Android.Net.Uri uri = Android.Net.Uri.Parse("https://maps.google.com/maps?saddr=" + meUbic + "&daddr=" + info.LatGps + "," + info.LngGps + "&dirflg=" + modo + "&sensor=true");	
			Intent intent = new Intent(Intent.ActionView, uri);
			intent.AddFlags(ActivityFlags.NewTask);
			intent.AddCategory (Intent.CategoryLauncher);
			// The explicit class name sends the intent straight to the Google Maps activity
			// instead of offering an app chooser.
			intent.SetClassName("com.google.android.apps.maps", "com.google.android.maps.MapsActivity");
			this.StartActivity (intent);
		}

		/// <summary>
		/// Both image cases open ImageZoom with the full-size URL stored in the clicked view's Tag;
		/// with zero images nothing happens.
		/// </summary>
		public void OnImageClick(System.Object sender, System.EventArgs e )
		{
			if (info.NumImages == 1)
			{
				ImageView image = (ImageView)sender;
				Intent intent = new Intent (this, typeof(ImageZoom));
				intent.PutExtra ("img", image.Tag.ToString());
				this.StartActivity (intent);
			}
			else if (info.NumImages > 1)
			{
				ImageView image = (ImageView)sender;
				Intent intent = new Intent (this, typeof(ImageZoom));
				intent.PutExtra ("img", image.Tag.ToString());
				this.StartActivity (intent);
			}			
		}



	}
}
