/*
 * Shows one news item, chosen by the "InfoID" intent extra, and closes straight away through
 * OnBackPressed when no item is found. It colours the header and footer with the news category
 * colour and fills the title, body, date and optional image. The footer buttons open the item's
 * web link, share it through a network picked in a dialog, and toggle it as a favourite. Once the
 * image has loaded, a tap opens ImageZoom with the full-size image URL. Opening the screen marks
 * the item as read. Back returns to InicioScreen when the screen was started with
 * "returnToInicio", and does a normal back otherwise.
 */
using System;
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Misarex.Core;
using Square.Picasso;
using System.IO;

namespace Misarex.Droid.Screens
{
	[Activity (Label = "NoticiasInfoDetail", Theme="@android:style/Theme.NoTitleBar", ScreenOrientation=Android.Content.PM.ScreenOrientation.Portrait)]
	public class NoticiasInfoDetail : BaseScreen
	{
		protected int InfoID;
		/// <summary>
		/// The loaded item; every click handler and the share code read it after OnCreate.
		/// </summary>
		Misarex.BL.Info info;
		/// <summary>
		/// Mirrors the stored favourite state, so each tap flips this value and the store the same
		/// way.
		/// </summary>
		bool isFavorite;
		/// <summary>
		/// Set from the intent; it decides where OnBackPressed goes.
		/// </summary>
		bool returnToInicio;
		string urlImagen = "";
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			SetContentView (Resource.Layout.NoticiasInfoDetail);
			var cat = Misarex.BL.Managers.CategoriasManager.GetCategoriaInfo ("es", Misarex.Constants.IdCatNoticias, ((MisarexApp)Application).CodigoMuni);
			// The colour is stored without the hash sign, so "#" is prefixed before parsing; for
			// example "1A2B3C" becomes "#1A2B3C".
			if (!string.IsNullOrEmpty (cat.Color)) {
				FindViewById (Resource.Id.header).SetBackgroundColor (Android.Graphics.Color.ParseColor ("#" + cat.Color));
				FindViewById (Resource.Id.footer).SetBackgroundColor (Android.Graphics.Color.ParseColor ("#" + cat.Color));
			}
			// A missing extra gives -1, which is passed to GetInfo like any other ID.
			InfoID = Intent.GetIntExtra ("InfoID", -1);
			returnToInicio = Intent.GetBooleanExtra ("returnToInicio", false);
			info = Misarex.BL.Managers.InfoManager.GetInfo (InfoID);
			// The return stops the rest of OnCreate from reading fields of a null item.
			if (info == null) {
				OnBackPressed ();
				return;
			}
			//Cabecera
			var btnAtras = FindViewById<Button> (Resource.Id.btnAtras);
			btnAtras.Text = cat.Nombre;
			btnAtras.Click += (object sender, EventArgs e) => OnBackPressed();
			Typefaces.Set (btnAtras, TF.BebasNeue);
			//Fin Cabecera
			var imgViewUnica = FindViewById<ImageView> (Resource.Id.preview);
			if (!string.IsNullOrEmpty(info.Imagen))
			{
				// The preview URL passes the screen width in pixels as "mw", so each device asks
				// for an image sized to its width.
				urlImagen = Misarex.Core.Helpers.GetHost()+"/Images.ashx?id2="+info.ID+"&v="+info.VGallery.ToString()+"&mw="+Resources.DisplayMetrics.WidthPixels;
				Picasso.With (this).Load (urlImagen).Into (imgViewUnica);
				// Same URL without the width parameter; it is kept for the zoom screen.
				var uriZoom = Misarex.Core.Helpers.GetHost()+"/Images.ashx?id2="+info.ID+"&v="+info.VGallery.ToString();
				// The success callback shows the view, stores the zoom URL in its Tag and only
				// then attaches the click handler, so a tap before loading does nothing; the error
				// callback is empty.
				Picasso.With (this).Load (urlImagen).Into (imgViewUnica, new Clases.ImageLoadCallback(
					() =>
					{
						imgViewUnica.Visibility = ViewStates.Visible;
						imgViewUnica.Tag = uriZoom;
						imgViewUnica.Click += OnImageClick;
						var animación = Android.Views.Animations.AnimationUtils.LoadAnimation (this, Resource.Animation.zoombackin);
						imgViewUnica.StartAnimation (animación);
					}, () => {
					}));
			} else {
				imgViewUnica.Visibility = ViewStates.Gone;
			}

			var txtTitular = FindViewById<TextView> (Resource.Id.txtTitular);
			txtTitular.SetText(info.Titulo, TextView.BufferType.Normal);
			Typefaces.Set (txtTitular, TF.Segoe);
			var txtNoticia = FindViewById<TextView>(Resource.Id.textNoti);
			Typefaces.Set (txtNoticia, TF.SegoeLight);
			// The mask is set before the body text so that web links, email addresses and phone
			// numbers in the text become links.
			txtNoticia.AutoLinkMask = Android.Text.Util.MatchOptions.WebUrls | Android.Text.Util.MatchOptions.EmailAddresses | Android.Text.Util.MatchOptions.PhoneNumbers;
			txtNoticia.SetText (info.Texto, TextView.BufferType.Normal);
			var txtFecha = FindViewById<TextView> (Resource.Id.txtPubli);
			// Formatted as two-digit day, two-digit month and four-digit year, separated by
			// slashes.
			txtFecha.SetText (info.Fecha.ToString ("dd/MM/yyyy"), TextView.BufferType.Normal);
			Typefaces.Set (txtFecha, TF.SegoeLight);
			var footer = FindViewById<LinearLayout> (Resource.Id.footer);

			var btnWebFoot = FindViewById<ImageButton>(Resource.Id.btnWeb);
			// Any value beginning with "http" (including "https") gets a browser handler; every
			// other value hides the button.
			if (info.Web.StartsWith ("http")) {
				btnWebFoot.Click += (object sender, EventArgs e) => {
					var uri = Android.Net.Uri.Parse (info.Web);
					var intent = new Intent(Intent.ActionView, uri);
					StartActivity(intent);
				};
			} else {
				btnWebFoot.Visibility = ViewStates.Gone;
			}

			var btnShareFoot = FindViewById<ImageButton>(Resource.Id.btnShare);
			btnShareFoot.Click += (object sender, EventArgs e) => 
			{
				// The share picker opens only with a connection; otherwise an error alert is shown
				// instead.
				if (Helpers.HayInternet(this))
				{
					var alert = new Android.App.AlertDialog.Builder(this);
					alert.SetTitle("Compartir con");
					alert.SetItems(CompartirItems, CompartirClicked);
					alert.Create();
					alert.Show();
				}
				else
				{
					Helpers.Alert(this,"Error","No hay conexión a Internet",false,(Result res) => {});
				}
			};

			var btnFavoritosFoot = FindViewById<ImageButton>(Resource.Id.btnFav);
			
			isFavorite = Misarex.BL.Managers.FavoritesManager.IsFavorite(info.ID);
			if (isFavorite) {
				btnFavoritosFoot.SetImageDrawable (this.Resources.GetDrawable (Resource.Drawable.Star));
			} else {
				btnFavoritosFoot.SetImageDrawable (this.Resources.GetDrawable (Resource.Drawable.Star_None));
			}
			btnFavoritosFoot.Click += (object sender, EventArgs e) => {
				// The flag is flipped first, and then the icon, the stored favourites and the
				// toast all follow its new value.
				isFavorite = !isFavorite;
				if (isFavorite) {
					btnFavoritosFoot.SetImageDrawable (this.Resources.GetDrawable (Resource.Drawable.Star));
					Misarex.BL.Managers.FavoritesManager.AddFavorite (info.ID);
					Toast.MakeText (this, "Añadido a Favoritos", ToastLength.Short).Show ();
				} else {
					btnFavoritosFoot.SetImageDrawable (this.Resources.GetDrawable (Resource.Drawable.Star_None));
					Misarex.BL.Managers.FavoritesManager.RemoveFavorite (info.ID);
					Toast.MakeText (this, "Eliminado de Favoritos", ToastLength.Short).Show ();
				}
			};
			ConfigCabecera (this.LocalClassName);
			// Only unread items are marked, so an item that is already read is not written again.
			if (!info.Leido) {
				Misarex.Core.Helpers.SetInfoToLeido(info);
			}
		}

		public void OnImageClick (object sender, EventArgs e)
		{
			// The Tag holds the zoom URL set by the load callback, which is the only place this
			// handler is attached.
			ImageView img=(ImageView)sender;
			Intent theIntent = new Intent (this, typeof(ImageZoom));
			theIntent.PutExtra("img",img.Tag.ToString());
			StartActivity (theIntent);
		}
		/// <summary>
		/// The dialog lists these labels in this order, and CompartirClicked maps the tapped index
		/// back through the same array.
		/// </summary>
		string[] CompartirItems = { "Facebook", "Twitter", "Google Plus", "Whatsapp"};

		private void CompartirClicked(object sender, DialogClickEventArgs e)
		{
			// The switch works on the label rather than the index, so the array can be reordered
			// as long as each label still matches a case.
			switch (CompartirItems[e.Which]) {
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
		public override void OnBackPressed ()
		{

			if (returnToInicio) {
				Intent theIntent = new Intent (this, typeof(InicioScreen));
				// ClearTop brings an existing InicioScreen to the front and closes the activities
				// above it.
				theIntent.SetFlags (ActivityFlags.ClearTop);
				StartActivity (theIntent);
			} else {
				base.OnBackPressed ();
			}
			// Runs on both paths, so this screen never stays on the back stack after back is
			// pressed.
			this.Finish ();
		}
	}
}
