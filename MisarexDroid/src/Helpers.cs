using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Media;
using Android.Net;
using Android.Util;
using Android.Views.InputMethods;
using Android.Widget;
using Firebase.Iid;
using Misarex.BL;
using Misarex.BL.Managers;
using Misarex.Droid.Adapters;
using Misarex.SAL;

namespace Misarex.Droid
{
	/// <summary>
	/// Helpers of the Android app; the core's own are in Misarex.Core.Helpers.
	/// </summary>
	public static class Helpers
	{
		public static void WriteToDebug(string tag, string msg)
		{
			Log.Debug(tag, msg);
		}

		public static bool HayInternet(Context ctx)
		{
			var cm = (ConnectivityManager)ctx.GetSystemService(Context.ConnectivityService);
			return cm.ActiveNetworkInfo != null && cm.ActiveNetworkInfo.IsConnected;
		}

		public static int GetAppVersion(Context ctx)
		{
			return ctx.PackageManager.GetPackageInfo(ctx.PackageName, 0).VersionCode;
		}

		public static string GetVersionName(Context ctx)
		{
			return ctx.PackageManager.GetPackageInfo(ctx.PackageName, 0).VersionName;
		}

		public static void LogNetworkConnection(Context ctx, string tag)
		{
			var cm = (ConnectivityManager)ctx.GetSystemService(Context.ConnectivityService);
			NetworkInfo ni = cm.ActiveNetworkInfo;
			AppLogManager.AddLog(tag + " " + (ni == null ? "sin red" : ni.Type.ToString() + (ni.IsConnected ? " conectado" : " desconectado")));
		}

		/// <summary>
		/// The ringer mode and the ring and notification volumes, for the log.
		/// </summary>
		public static string GetVolumenConfig(Context ctx)
		{
			var am = (AudioManager)ctx.GetSystemService(Context.AudioService);
			return "modo " + am.RingerMode.ToString()
				+ " timbre " + am.GetStreamVolume(Stream.Ring) + "/" + am.GetStreamMaxVolume(Stream.Ring)
				+ " notif " + am.GetStreamVolume(Stream.Notification) + "/" + am.GetStreamMaxVolume(Stream.Notification);
		}

		/// <summary>
		/// After a server refresh: the current municipality must be one the device holds (else the
		/// last one chosen, else the first), and the device registers its municipalities for push.
		/// </summary>
		public static void HandleFinishedUpdate_ServerData(Activity activity, UpdateFinishedEventArgs args, MisarexApp app)
		{
			if (MunicipiosManager.GetMunicipio(app.CodigoMuni, false) == null)
			{
				Municipio muni = MunicipiosManager.GetMunicipio(Convert.ToInt32(ParametrosManager.GetParametro_LastMuni("-1")), false)
					?? MunicipiosManager.GetMunicipios().FirstOrDefault();
				if (muni != null)
					app.SetMuniValues(muni.ID, muni.Poblacion, muni.Provincia);
			}
			if (args.Success)
				new Thread(new ThreadStart(() => RegisterCGM(activity))).Start();
		}

		/// <summary>
		/// Registers the Firebase token with the municipalities and their notification settings.
		/// </summary>
		public static void RegisterCGM(Context ctx)
		{
			string token = FirebaseInstanceId.Instance.Token;
			if (!string.IsNullOrEmpty(token))
				QueryServer.RegisterOnServer(token, "android", Misarex.Constants.TimeoutOnline).Wait();
		}

		/// <summary>
		/// The listed infos that are unread are saved as read: their "new" mark shows this time, and
		/// the home screen's counts drop.
		/// </summary>
		public static void PlanificarSetLeido(List<InfoMini> infos, Activity activity)
		{
			Misarex.Core.Helpers.SetAllInfosToLeido(infos.Where(x => !x.Leido).Select(x => InfoManager.GetInfo(x.id)).Where(x => x != null).ToList());
		}

		/// <summary>
		/// Once unsubscribed from an association or a shop, its infos (SubcategoriaID) no longer count as unread.
		/// </summary>
		public static void ClearNoLeidosDeInfoMini_Async(int muniID, int infoID)
		{
			new Thread(new ThreadStart(() =>
				Misarex.Core.Helpers.SetAllInfosToLeido(InfoManager.GetInfosPorMunicipio(muniID).Where(x => x.SubcategoriaID == infoID).ToList()))).Start();
		}

		/// <summary>
		/// The info's page on the server, which the share links point at.
		/// </summary>
		private static string GetInfoUrl(Info info)
		{
			return GetHost() + "/info?id=" + info.ID;
		}

		public static void PublicarEnFacebook(Info info, Activity activity)
		{
			Compartir("https://www.facebook.com/sharer/sharer.php?u=" + System.Uri.EscapeDataString(GetInfoUrl(info)), activity);
		}

		public static void PublicarEnTwitter(Info info, Activity activity)
		{
			Compartir("https://twitter.com/intent/tweet?text=" + System.Uri.EscapeDataString(info.Titulo ?? "") + "&url=" + System.Uri.EscapeDataString(GetInfoUrl(info)), activity);
		}

		public static void PublicarEnGooglePlus(Info info, Activity activity)
		{
			Compartir("https://plus.google.com/share?url=" + System.Uri.EscapeDataString(GetInfoUrl(info)), activity);
		}

		private static void Compartir(string url, Activity activity)
		{
			var intent = new Intent(activity, typeof(Screens.CompartirActivity));
			intent.PutExtra("Url", url);
			activity.StartActivity(intent);
		}

		public static void PublicarEnWhatsApp(Info info, Activity activity)
		{
			var intent = new Intent(Intent.ActionSend);
			intent.SetType("text/plain");
			intent.SetPackage("com.whatsapp");
			intent.PutExtra(Intent.ExtraText, info.Titulo + " " + GetInfoUrl(info));
			activity.StartActivity(intent);
		}

		public static int dpToPx(float dp)
		{
			return (int)(dp * Application.Context.Resources.DisplayMetrics.Density + 0.5f);
		}

		public static int pxToDp(int px)
		{
			return (int)(px / Application.Context.Resources.DisplayMetrics.Density);
		}

		public static void Alert(Context ctx, string title, string msg)
		{
			Alert(ctx, title, msg, false, null);
		}

		/// <summary>
		/// With showButtons, Aceptar and Cancelar answer Result.Ok and Result.Canceled; else one Aceptar.
		/// </summary>
		public static void Alert(Context ctx, string title, string msg, bool showButtons, Action<Result> cb)
		{
			var builder = new AlertDialog.Builder(ctx)
				.SetTitle(title)
				.SetMessage(msg)
				.SetPositiveButton(Resource.String.Aceptar, (object s, DialogClickEventArgs e) => cb?.Invoke(Result.Ok));
			if (showButtons)
				builder.SetNegativeButton(Resource.String.Cancelar, (object s, DialogClickEventArgs e) => cb?.Invoke(Result.Canceled));
			builder.Show();
		}

		public static void ShowKeyboard(EditText view, Context ctx)
		{
			view.RequestFocus();
			var imm = (InputMethodManager)ctx.GetSystemService(Context.InputMethodService);
			imm.ShowSoftInput(view, ShowFlags.Implicit);
		}

		public static string GetHost()
		{
			return Misarex.Core.Helpers.GetHost();
		}

		public static string GetPrefNotif(Context ctx, int muniID)
		{
			return Misarex.Core.Helpers.GetPrefNotif(muniID);
		}

		public static void SavePrefNotif(int muniID, string valor)
		{
			Misarex.Core.Helpers.SavePrefNotif(muniID, valor);
		}

		/// <summary>
		/// As the 5-argument Alert, with the captions of its two buttons.
		/// </summary>
		public static void Alert(Context ctx, string title, string msg, bool showButtons, string okCaption, string cancelCaption, Action<Result> cb)
		{
			var builder = new AlertDialog.Builder(ctx)
				.SetTitle(title)
				.SetMessage(msg)
				.SetPositiveButton(okCaption, (object s, DialogClickEventArgs e) => cb?.Invoke(Result.Ok));
			if (showButtons)
				builder.SetNegativeButton(cancelCaption, (object s, DialogClickEventArgs e) => cb?.Invoke(Result.Canceled));
			builder.Show();
		}

		public static bool IsGPSActive(Context ctx)
		{
			var lm = (Android.Locations.LocationManager)ctx.GetSystemService(Context.LocationService);
			return lm.IsProviderEnabled(Android.Locations.LocationManager.GpsProvider);
		}

		/// <summary>
		/// The choice of Misarex.Constants.SelectPhotoOrCamera_items; the camera writes the photo to
		/// ImageData._file and answers the activity with ImageData.REQUEST_CAMERA.
		/// </summary>
		public static void SelectPhotoOrCamera(Activity activity, string title)
		{
			new AlertDialog.Builder(activity)
				.SetTitle(title)
				.SetItems(Misarex.Constants.SelectPhotoOrCamera_items, (object s, DialogClickEventArgs e) =>
				{
					if (e.Which != 0)
						return;
					AL.ImageData._dir = new Java.IO.File(activity.GetExternalFilesDir(Android.OS.Environment.DirectoryPictures), "Incidencias");
					if (!AL.ImageData._dir.Exists())
						AL.ImageData._dir.Mkdirs();
					AL.ImageData._file = new Java.IO.File(AL.ImageData._dir, string.Format("incidencia_{0}.jpg", Guid.NewGuid()));
					var intent = new Intent(Android.Provider.MediaStore.ActionImageCapture);
					intent.PutExtra(Android.Provider.MediaStore.ExtraOutput, AndroidX.Core.Content.FileProvider.GetUriForFile(activity, activity.PackageName + ".provider", AL.ImageData._file));
					intent.AddFlags(ActivityFlags.GrantWriteUriPermission);
					activity.StartActivityForResult(intent, AL.ImageData.REQUEST_CAMERA);
				})
				.Show();
		}

		/// <summary>
		/// The file of a picked image: its path when the URI is a file's, else null.
		/// </summary>
		public static string GetPathToImage(Context ctx, Android.Net.Uri uri)
		{
			return uri != null && uri.Scheme == "file" ? uri.Path : null;
		}
	}
}
