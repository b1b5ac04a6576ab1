using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Widget;
using FFImageLoading;
using FFImageLoading.Cache;
using FFImageLoading.Drawables;
using FFImageLoading.Views;
using FFImageLoading.Work;
using MobileApps.Common;
using System;
using System.Threading.Tasks;

namespace MobileApp.Android.Services
{
	public class CacheHelper
	{
		/// <summary>
		/// Loads imageUrl into imageView with up to 3 retries 5 ms apart. Both callbacks are posted
		/// to callingActivity's UI thread, so callingActivity must not be null.
		/// </summary>
		public static async Task LoadImageFromUrlOrCachedAsync(Activity callingActivity, ImageViewAsync imageView, string imageUrl, bool cache = true, Action<ImageViewAsync> loadCompleteCallback = null, Action<ImageViewAsync> loadFailedCallback = null)
		{
			Log.Debug("ImageService.Instance.LoadUrl - " + imageUrl);
			
			    await ImageService.Instance
				                 .LoadUrl(imageUrl)
				                 .WithCache(cache ? CacheType.All : CacheType.None)
				                 .FadeAnimation(false) // set to false to avoid flickering on android
				                 .Success(() =>
				                 {
					                 // throws: java.lang.RuntimeException: Can't create handler inside thread that has not called Looper.prepare() - so we have to call RunOnUiThread
					                 callingActivity.RunOnUiThread(() =>
					                 {
						                 Log.Debug("ImageService.Instance.LoadUrl - Success");
						                 loadCompleteCallback?.Invoke(imageView);
					                 });
				                 })
				                 .Error((ex) =>
				                 {
					                 // throws: java.lang.RuntimeException: Can't create handler inside thread that has not called Looper.prepare() - so we have to call RunOnUiThread
					                 callingActivity.RunOnUiThread(() =>
					                 {
						                 Log.Debug("ImageService.Instance.LoadUrl - Error - " + ex);
						                 loadFailedCallback?.Invoke(imageView);
					                 });
				                 })
				                 .Retry(3, 5)
				                 .IntoAsync(imageView);
		}

		/// <summary>
		/// async void, so callers cannot await it and hear the outcome only through the callbacks.
		/// A null bitmap counts as a failure.
		/// </summary>
		public static async void LoadBitmapFromUrlOrCachedAsync(Activity callingActivity, string imageUrl, Action<BitmapDrawable> loadCompleteCallback = null, Action loadFailedCallback = null)
		{
			try
			{
				SelfDisposingBitmapDrawable bitmap = null;
				Log.Debug("ImageService.Instance.LoadUrl - " + imageUrl);
				bitmap = await ImageService.Instance.LoadUrl(imageUrl)
								 .FadeAnimation(false) // set to false to avoid flickering on android
								 .Retry(3, 5)
								 .AsBitmapDrawableAsync();
				// this MUST be run on the UI thread since it causes a Handler to be initalised via the taskManager.OnSuccess method call (LoadUrl extension on TaskParameter above) 
				var commands = new Action(() =>
				{
					if (bitmap != null)
						loadCompleteCallback?.Invoke(bitmap);
					else
						loadFailedCallback?.Invoke();
				});
				// A null activity runs the callbacks on whatever thread the await resumed on.
				// NotificationHelper passes null here.
				if (callingActivity != null)
				{
					callingActivity.RunOnUiThread(commands);
				}
				else
				{
					commands();
				}
			}
			catch (Exception exp)
			{
				// Load errors that remain after the retries are logged and reported through
				// loadFailedCallback. An exception escaping an async void method would never reach
				// the caller.
				var commands = new Action(() =>
				{
				    Log.Error("LoadBitmapFromUrlOrCachedAsync failed", exp.ToString());
					loadFailedCallback?.Invoke();
				});
				if (callingActivity != null)
				{
					callingActivity.RunOnUiThread(commands);
				}
				else
				{
					commands();
				}
			}
		}

		/// <summary>
		/// Warms the image cache without a target view. Errors are logged and swallowed, so callers
		/// never see a failure.
		/// </summary>
		public static async Task PreloadImageFromUrlAsync(string imageUrl)
		{
			Log.Debug("ImageService.Instance.PreloadImageFromUrlAsync - " + imageUrl);

			// continually reported as having a null value (parameter 'url'), doesn't appear to be able to handle this
			if (string.IsNullOrEmpty(imageUrl))
				return;

			try
			{
				// there is a Log.Error if this is already cached
				await ImageService.Instance
								 .LoadUrl(imageUrl)
								 .PreloadAsync();
			}
			catch (Exception e)
			{
				Log.Error("PreloadImageFromUrlAsync failed", e.ToString());
			}
		}
	}
}
