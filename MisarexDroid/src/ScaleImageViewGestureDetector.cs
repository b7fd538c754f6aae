/*
 * Handles gestures on a ScaleImageView. A double tap zooms to the maximum at the tapped point and
 * then calls Cutting. A long press offers a Spanish menu to save the image. Saving builds a
 * uniquely named JPEG file in a pictures folder and has Picasso reload the URL stored in the
 * view's Tag. The loaded bitmap is then written to that file, announced to the media scanner
 * through a FileProvider URI, and confirmed with an alert.
 */
using System;using System.IO;using System.Text;using Android.Content;using Android.Graphics;using Android.Graphics.Drawables;using Android.Views;using Android.Widget;using Misarex.Droid.Views;using Square.Picasso;using Java.IO;using AndroidX.Core.Content;using Android.Runtime;using Android.OS;
using File = Java.IO.File;
namespace Misarex.Droid
{
	public class ScaleImageViewGestureDetector : GestureDetector.SimpleOnGestureListener
	{
		/// <summary>
		/// Adapts Picasso's ITarget callbacks to settable delegates. An unset delegate makes its
		/// callback do nothing.
		/// </summary>
		public class CustomTarget : Java.Lang.Object, ITarget
		{
			public Action<Bitmap, Picasso.LoadedFrom> OnBitmapLoadedAction { get; set; }
			public Action<Drawable> OnBitmapFailedAction { get; set; }
			public Action<Drawable> OnPrepareLoadAction { get; set; }

			public void OnBitmapLoaded(Bitmap bitmap, Picasso.LoadedFrom from)
			{
				OnBitmapLoadedAction?.Invoke(bitmap, from);
			}

			public void OnBitmapFailed(Drawable errorDrawable)
			{
				OnBitmapFailedAction?.Invoke(errorDrawable);
			}

			public void OnPrepareLoad(Drawable placeHolderDrawable)
			{
				OnPrepareLoadAction?.Invoke(placeHolderDrawable);
			}
		}

		private File				_dir;
        private readonly ScaleImageView		m_ScaleImageView;

		public ScaleImageViewGestureDetector(ScaleImageView imageView)
		{
			m_ScaleImageView	= imageView;
		}

		public override bool OnDown(MotionEvent e)
		{
			// Returning true claims the touch so that the double-tap and long-press callbacks can
			// follow.
			return true;
		}

		public override bool OnDoubleTap(MotionEvent e)
		{
			m_ScaleImageView.MaxZoomTo((int)e.GetX(), (int)e.GetY());
			m_ScaleImageView.Cutting();
			return true;
		}

		public override void OnLongPress(MotionEvent e)
		{
			Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(m_ScaleImageView.Context);
			builder.SetTitle("¿Que desea hacer?");
			builder.SetItems(new string[] { "Guardar Imagen", "Cancelar" }, MenuListClicked);
			builder.Create();
			builder.Show();
		}

		void MenuListClicked(object sender, DialogClickEventArgs e)
		{
			// Index 0 is "Guardar Imagen"; choosing "Cancelar" does nothing.
			if (e.Which == 0)
			{
				CreateDirectoryForPictures();
				// The GUID in the name keeps each save from overwriting an earlier one.
				var newfile = new File(_dir, string.Format("img_{0}.jpg", System.Guid.NewGuid()));
				var context	= m_ScaleImageView.Context;
				// The view's Tag must hold the image URL; its string form is what gets loaded.
				var url		= m_ScaleImageView.Tag.ToString();

				var customTarget = new CustomTarget
				{
					OnBitmapLoadedAction = (bitmap, from) =>
					{
						using (FileStream os = new FileStream(newfile.AbsolutePath, FileMode.Create))
						{
							bitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, os);
						}
						Intent mediaScanIntent = new Intent(Intent.ActionMediaScannerScanFile);
						// The authority is the package name plus ".provider", so a FileProvider
						// must be declared under that name.
						var uri = FileProvider.GetUriForFile(context, context.ApplicationContext.PackageName + ".provider", newfile);
						mediaScanIntent.SetData(uri);
						context.SendBroadcast(mediaScanIntent);
						Helpers.Alert(context, "Guardar Imagen", "Imagen guardada correctamente", false, (res) =>
						{
                            return;
						});
					},
					OnBitmapFailedAction = (errorDrawable) =>
					{
						return;
					}
				};
				// Picasso loads the URL, using its cache or the network, and reports through the
				// target's callbacks.
				Picasso.With(context).Load(url).Into(customTarget);
			}
		}

		/// <summary>
		/// Copies the whole file through a channel transfer. Any exception is logged and swallowed,
		/// so the caller is never told the copy failed.
		/// </summary>
		static void CopyFile(Java.IO.File src, Java.IO.File dst)
		{
			try
			{
				FileInputStream inStream = new FileInputStream(src);
				FileOutputStream outStream = new FileOutputStream(dst);
				Java.Nio.Channels.FileChannel inChannel = inStream.Channel;
				Java.Nio.Channels.FileChannel outChannel = outStream.Channel;
				inChannel.TransferTo(0, inChannel.Size(), outChannel);
				inStream.Close();
				outStream.Close();
			}
			catch (Exception e)
			{
				Helpers.WriteToDebug("Misarex", "ERROR: " + e.Message);
			}
		}

		void CreateDirectoryForPictures()
		{
			// From Android Q on, the app-specific DCIM folder is used; older versions use the
			// shared Pictures folder.
			if (Build.VERSION.SdkInt >= BuildVersionCodes.Q)
			{
				var pathToExternalStorage = Android.App.Application.Context.GetExternalFilesDir(Android.OS.Environment.DirectoryDcim).AbsolutePath;
				_dir = new File(pathToExternalStorage, "Misarex.es");
			}
			else
			{
				_dir = new File(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures), "Misarex.es");
			}

			if (!_dir.Exists())
			{
				_dir.Mkdirs();
			}
		}
	}
}
