/*
 * Plays a frame-by-frame sprite animation behind an image, loading numbered drawable resources on
 * a background task. Each loaded frame is appended on the main thread, and playback starts early
 * once enough frames are in and the rest are expected to finish in time. A disposal event from the
 * element sets a flag that stops loading and restarts, and releases the frames. Looping with a
 * pause is done by playing once and restarting after a timed delay. The asset and bitmap helpers
 * decode images from assets or resources and return null when loading fails.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using AndroidX.Core.Content;
using MobileApp.Ui.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace MobileApp.Droid.Control
{

	public class SpriteAnimationRenderer : ImageRenderer
	{
		public SpriteAnimationRenderer(Context context) : base(context)
		{
			this.context = context;
		}
		Context context;
		AnimationDrawable animation;
		/// <summary>
		/// Set once playback has begun; cleared by the delayed restart so the next pass can start
		/// again.
		/// </summary>
		bool isAnimationStarted = false;
		/// <summary>
		/// Read from the loader task and from delayed continuations to stop work after the element
		/// has signalled disposal.
		/// </summary>
		bool isDisposed = false;

		/// <summary>
		/// Method invokes when the element has changed
		/// </summary>
		protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
		{
			base.OnElementChanged(e);

			if (Control != null && e.NewElement != null)
			{
				var spriteAnimation = e.NewElement as SpriteAnimation;
				spriteAnimation.AnimationDisposed += SpriteAnimation_AnimationDisposed;

				animation = new AnimationDrawable();

				// Native looping is used only for a plain loop; a pause between loops needs
				// one-shot playback plus the manual restart in StartAnimation.
				if (!spriteAnimation.AutoLoop || spriteAnimation.DelayBetweenLoops > 0)
					animation.OneShot = true;
				else
					animation.OneShot = false;

				var image = Control;
				// The frames play as the background, and the foreground image is hidden once
				// playback starts.
				image.SetBackgroundDrawable(animation);

				Task.Run(() =>
				{
					using (var options = new BitmapFactory.Options())
					{
						var startLoadingTime = DateTime.Now;
						var loadCount = 0;
						// The loop covers both ends, so this is one less than the number of
						// frames, e.g. 0..100 loads 101 frames with a total of 100.
						var totalCount = spriteAnimation.PictureIndexTo - spriteAnimation.PictureIndexFrom;
						for (int i = spriteAnimation.PictureIndexFrom; i <= spriteAnimation.PictureIndexTo; i++)
						{
							if (isDisposed) return;
							// E.g. base name "sprite_{0}" and i = 7 give "sprite_00007.png"; the
							// extension is dropped again for the resource lookup.
							string pictureName = string.Format(spriteAnimation.PictureBaseName, i.ToString("00000") + ".png");
							var frame = DrawableFromResources(context, options, pictureName, (int)Math.Round(spriteAnimation.WidthRequest), (int)Math.Round(spriteAnimation.HeightRequest));
							if (isDisposed) return;
							// A missing frame is skipped and never counted, so the progress checks
							// below see fewer callbacks.
							if (frame == null) continue;
							Device.BeginInvokeOnMainThread(() =>
							{
								animation?.AddFrame(frame, spriteAnimation.FrameRate);
								if (!isAnimationStarted)
								{
									if (loadCount > 0)
									{
										double allLoaded = (DateTime.Now - startLoadingTime).TotalMilliseconds;
										double avgLoaded = allLoaded / loadCount;
										// Starts once over 25% are in and the remaining load time
										// stays ahead of playback: with 30 loaded in 1500 ms (50
										// ms each), FrameRate 45 and 70 left, (50-45)*70*3 = 1050
										// < 1500, so it starts; if loading is faster than
										// FrameRate, the left side is negative. When no frame is
										// skipped, the last callback has zero left, so it starts
										// once any time has elapsed.
										if (loadCount / (double)totalCount > 0.25 &&
											(avgLoaded - spriteAnimation.FrameRate) * (totalCount - loadCount) * 3 < allLoaded)
										{
											StartAnimation(spriteAnimation);
										}
									}

								}
								// Incremented after the check, so the value tested is the number
								// of frames added before this one.
								loadCount++;
							});
						}
					}

				});
			}
		}

		void StartAnimation(SpriteAnimation spriteAnimation)
		{
			if (isDisposed) return;
			if (isAnimationStarted) return;
			isAnimationStarted = true;
			if (!isDisposed && spriteAnimation.Animate)
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					SafeBackgroundDrawableStart();
					if (spriteAnimation.AutoLoop && spriteAnimation.DelayBetweenLoops > 0 && !isDisposed && spriteAnimation.Animate)
					{
						// The wait is one pass plus the pause, e.g. 0..100 at 40 ms per frame with
						// a 1000 ms pause gives 5000 ms before replay.
						Task.Delay((spriteAnimation.PictureIndexTo - spriteAnimation.PictureIndexFrom) * spriteAnimation.FrameRate + spriteAnimation.DelayBetweenLoops).ContinueWith((t) =>
						{
							if (!isDisposed && spriteAnimation.Animate)
							{
								isAnimationStarted = false;
								animation?.Stop();
								StartAnimation(spriteAnimation);
							}
						});
					}
				});
			}
			// Raised on every start and restart, and even when Animate is off.
			spriteAnimation.OnAnimationLoaded();
		}

		void SafeBackgroundDrawableStart()
		{
			if (!isDisposed)
			{
				try
				{
					var b = Control;
					if (b != null)
					{
						(b.Background as AnimationDrawable)?.Start();
						// Hides the foreground image so the animated background is visible.
						b.ImageAlpha = 0;
					}

				}
				catch (Exception)
				{
				}
			}
		}

		private void SpriteAnimation_AnimationDisposed(object sender, EventArgs e)
		{
			isDisposed = true;
			// Detaches the drawable before the frames are released, so the view no longer draws
			// them.
			this.Control?.SetBackgroundDrawable(null);
			if (animation != null)
			{
				Control.ImageAlpha = 255;
				animation.Stop();
				for (int i = 0; i < animation.NumberOfFrames; i++)
				{
					// Clears each frame's callback so no frame keeps a reference back to the
					// animation.
					animation.GetFrame(i).SetCallback(null);
				}
				animation.Dispose();
				animation = null;
			}
		}

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);
			if (e.PropertyName == "Animate")
			{
				if ((sender as SpriteAnimation).Animate)
					SafeBackgroundDrawableStart();
				else
				{
					Control.ImageAlpha = 255;
					animation?.Stop();
					// Resets to the first frame, so a later start plays from the beginning.
					animation?.SelectDrawable(0);
				}
			}
		}

		public Bitmap BitmapFromAsset(Context context, BitmapFactory.Options options, string filePath, int widthRequest, int heightRequest)
		{
			var assetManager = context.Assets;
			Bitmap bitmap = null;

			try
			{
				// An open or read failure returns null instead of throwing.
				using (var str = assetManager.Open(filePath) as Android.Runtime.InputStreamInvoker)
				{
					bitmap = BitmapFactory.DecodeStream(str, null, options);
				}

			}
			catch (Java.IO.IOException)
			{
			}
			return bitmap;
		}

		public Drawable DrawableFromAsset(Context context, BitmapFactory.Options options, string filePath, int widthRequest, int heightRequest)
		{
			var assetManager = context.Assets;
			Drawable drawable = null;

			try
			{
				using (var str = assetManager.Open(filePath) as Android.Runtime.InputStreamInvoker)
				{
					drawable = Drawable.CreateFromStream(str, null);
				}
			}
			catch (Java.IO.IOException)
			{
			}
			return drawable;
		}

		public Drawable DrawableFromResources(Context context, BitmapFactory.Options options, string filePath, int widthRequest, int heightRequest)
		{
			Drawable drawable = null;
			try
			{
				// The resource is found by file name without extension; an unknown name gives id
				// 0, and the NotFoundException it causes returns null.
				int imageResource = this.Resources.GetIdentifier(System.IO.Path.GetFileNameWithoutExtension(filePath), "drawable", Android.App.Application.Context.PackageName);
				drawable = ContextCompat.GetDrawable(this.context, imageResource);
			}
			catch (Java.IO.IOException)
			{
			}
			catch (Android.Content.Res.Resources.NotFoundException)
			{
			}
			return drawable;
		}

		public Bitmap BitmapFromResources(Context context, BitmapFactory.Options options, string filePath, int widthRequest, int heightRequest)
		{
			Bitmap bitmap = null;
			try
			{
				int imageResource = this.Resources.GetIdentifier(System.IO.Path.GetFileNameWithoutExtension(filePath), "drawable", Android.App.Application.Context.PackageName);
				// Throws InvalidCast or NullReference when the drawable is not a BitmapDrawable;
				// only IOException is caught here.
				bitmap = (ContextCompat.GetDrawable(this.context, imageResource) as BitmapDrawable).Bitmap;
			}
			catch (Java.IO.IOException)
			{
			}
			return bitmap;
		}

		/// <summary>
		/// Bounds are measured only on the first call; later calls reuse the sample size already
		/// stored in the options.
		/// </summary>
		bool isFirstImage = true;
		public Bitmap DecodeSampledBitmapFromStream(BitmapFactory.Options options, Android.Runtime.InputStreamInvoker istr, int reqWidth, int reqHeight)
		{
			// First decode with inJustDecodeBounds=true to check dimensions
			if (isFirstImage)
			{
				options.InJustDecodeBounds = true;
				BitmapFactory.DecodeStream(istr, null, options);
				// Calculate inSampleSize
				options.InSampleSize = CalculateInSampleSize(options, reqWidth, reqHeight);
				// The stream is rewound so the full decode below reads from the start.
				istr.BaseInputStream.Reset();
				isFirstImage = false;
			}
			// Decode bitmap with inSampleSize set
			options.InJustDecodeBounds = false;

			return BitmapFactory.DecodeStream(istr, null, options);
		}

		public static int CalculateInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
		{
			// Raw height and width of image
			int height = options.OutHeight;
			int width = options.OutWidth;
			int inSampleSize = 1;

			if (height > reqHeight || width > reqWidth)
			{
				// E.g. a 2000x1000 image with a 400x200 request: 1000/1 and 500/1 exceed it, so
				// the size becomes 2; 500 and 250 still exceed it, so 4; 250 is not above 400, so
				// 4 is returned and decodes to 500x250, still at least the request.
				int halfHeight = height / 2;
				int halfWidth = width / 2;

				// Double inSampleSize while both halved dimensions stay larger
				// than the requested height and width.
				while ((halfHeight / inSampleSize) > reqHeight && (halfWidth / inSampleSize) > reqWidth)
				{
					inSampleSize *= 2;
				}
			}

			return inSampleSize;
		}

	}

}
