/*
 * Plays a SpriteAnimation by stacking one cached image per frame in a single grid cell and showing
 * only one frame at a time. BuildView creates the images and subscribes to the control's events.
 * Each image's Finish event bumps a counter, and once more than half the frames, or all of them,
 * have finished, StartAnimation hides every frame but the first and starts a device timer on the
 * main thread. TimerCallback derives the current frame from elapsed time, swaps which image is
 * visible, and handles looping. Toggling Animate starts or stops the same timer, and
 * DisposeAnimation sets a flag that each loop and callback checks.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Linq;
using System.ComponentModel;

namespace MobileApp.Ui.Controls
{
    public class SpriteAnimationForms
	{
		/// <summary>
		/// One view per frame, indexed by frame number minus PictureIndexFrom.
		/// </summary>
		View[] cachedImages;
		readonly object finishCountLocker = new object();

		/// <summary>
		/// Counts Finish events and is incremented atomically.
		/// </summary>
		int finishCount;
		/// <summary>
		/// animationStarted keeps playback from being started twice; animationInProgress tells the
		/// timer callback whether to keep ticking.
		/// </summary>
		volatile bool animationStarted;
		volatile bool animationInProgress;
		int currentImageIndex;

		SpriteAnimation spriteAnimation;

		DateTime previousAnimationTime;
		DateTime startAnimationTime;
		
		bool useOpacityForHiddenPictures;
        bool isDisposed;

        /// <summary>
        /// Only the first start waits one second before the timer begins.
        /// </summary>
        bool firstAnimation = true;

        /// <summary>
        /// Sets isDisposed first, so frame loops and the timer callback stop at their next check.
        /// It then detaches the image and property handlers and empties the frame array.
        /// </summary>
        public void DisposeAnimation(object sender, EventArgs e)
        {
            isDisposed = true;

            foreach(var item in this.cachedImages)
            {
                if(item is FFImageLoading.Forms.CachedImage image)
                {
                    image.Finish -= Image_Finish;
                }
            }

            this.cachedImages = new View[] { };

            this.spriteAnimation.PropertyChanged -= SpriteAnimation_PropertyChanged;
            this.spriteAnimation = null;
        }

        DateTime startLoadingTime = DateTime.Now;

        /// <summary>
        /// Returns null if disposal happens while the images are being built. The grid copies the
        /// control's size, layout options and margin.
        /// </summary>
        public View BuildView(Color defaultBackgroundColor, SpriteAnimation spriteAnimation)
        {

            this.spriteAnimation = spriteAnimation;

            // Removing the handler before adding it keeps a single subscription if BuildView runs
            // again for the same control.
            this.spriteAnimation.AnimationDisposed -= this.DisposeAnimation;
            this.spriteAnimation.AnimationDisposed += this.DisposeAnimation;

            this.spriteAnimation.PropertyChanged += SpriteAnimation_PropertyChanged;

            var grid = new Grid
            {
                VerticalOptions = spriteAnimation.VerticalOptions,
                HorizontalOptions = spriteAnimation.HorizontalOptions,
                Margin = spriteAnimation.Margin,
                Padding = 0,
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = defaultBackgroundColor,
                IsClippedToBounds=true
            };

            grid.WidthRequest = spriteAnimation.WidthRequest;
            grid.HeightRequest = spriteAnimation.HeightRequest;
            grid.ColumnDefinitions = new ColumnDefinitionCollection { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) } };
            grid.RowDefinitions = new RowDefinitionCollection { new RowDefinition { Height = new GridLength(1, GridUnitType.Star) } };

            // The range is inclusive, so a From of 1 and a To of 10 gives 10 slots.
            cachedImages = new View[spriteAnimation.PictureIndexTo - spriteAnimation.PictureIndexFrom + 1];

            startLoadingTime = DateTime.Now;

            for (var i = spriteAnimation.PictureIndexFrom; i <= spriteAnimation.PictureIndexTo; i++)
            {
                if (this.isDisposed)
                {
                    return null;
                }

                cachedImages[i - spriteAnimation.PictureIndexFrom] = CreateCacheImage(defaultBackgroundColor, spriteAnimation, i);

                // Every frame goes into row 0, column 0, so the frames overlap and visibility
                // alone decides which one shows.
                grid.Children.Add(cachedImages[i - spriteAnimation.PictureIndexFrom], 0, 0);
            }

            return grid;
        }

        private void SpriteAnimation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Animate changes are handled. Starting here skips the load-count wait and the
            // one-second first delay; stopping ends the timer at its next tick and hides the frame
            // on screen.
            if (e.PropertyName == nameof(spriteAnimation.Animate))
            {
                if (spriteAnimation.Animate)
                {
                    if (!this.animationStarted)
                    {
                        animationStarted = true;
                        startAnimationTime = DateTime.Now;
                        previousAnimationTime = startAnimationTime;
                        animationInProgress = true;
                        currentImageIndex = spriteAnimation.PictureIndexFrom;
                        Device.StartTimer(TimeSpan.FromMilliseconds(spriteAnimation.FrameRate), TimerCallback);
                    }
                }
                else
                {
                    if (animationStarted)
                    {
                        animationStarted = false;
                        animationInProgress = false;
                        if (useOpacityForHiddenPictures) cachedImages[currentImageIndex - spriteAnimation.PictureIndexFrom].Opacity = 0;
                        else cachedImages[currentImageIndex - spriteAnimation.PictureIndexFrom].IsVisible = false;
                    }
                }
            }
        }

        private FFImageLoading.Forms.CachedImage CreateCacheImage(Color defaultBackgroundColor, SpriteAnimation spriteAnimation, int index)
		{
			// A pattern such as walk_{0} with index 12 yields walk_00012, which is passed as all
			// three name arguments to the platform picture helper.
			string fileName = string.Format(spriteAnimation.PictureBaseName, index.ToString("00000"));
			var imagesource = Platform.PlatformHelper.Picture(fileName, fileName, fileName);

            var image = new FFImageLoading.Forms.CachedImage
			{
				Source = imagesource,
				Aspect = Aspect.AspectFill,
				BackgroundColor = defaultBackgroundColor,
                Margin=0,
                IsVisible=true,
                CacheType = FFImageLoading.Cache.CacheType.All,
                CacheDuration = Logic.LogicConstants.ImageCacheForIconTimeSpan,

                HorizontalOptions = spriteAnimation.HorizontalOptions,
                VerticalOptions = spriteAnimation.VerticalOptions,
                WidthRequest = spriteAnimation.WidthRequest,
                HeightRequest = spriteAnimation.HeightRequest
            };

		    // Each image starts visible, so all frames can load and show until StartAnimation
		    // hides the extras.
		    if (useOpacityForHiddenPictures) image.Opacity = 1;
			else image.IsVisible = true;

			image.Finish -= this.Image_Finish;
			image.Finish += this.Image_Finish;

			return image;
		}

		private void Image_Finish(object sender, FFImageLoading.Forms.CachedImageEvents.FinishEventArgs e)
		{
			// The animation starts once every image has finished, or as soon as more than half
			// have. With 10 frames, the 6th Finish event starts it because 6 > 5. StartAnimation's
			// own guard makes any later call return at once.
			Interlocked.Increment(ref finishCount);

            if (!animationStarted)
            {
                if (finishCount >= cachedImages.Length)
                {
                    StartAnimation();
                    return;
                }

                if (finishCount > cachedImages.Length / 2)
                {
                    StartAnimation();
                }
            }
        }

		/// <summary>
		/// Sets animationStarted before the dispose check, so later calls return even after
		/// disposal. The rest runs on the main thread: it hides every frame but the first, shows
		/// slot 0, raises AnimationLoaded, and starts the timer after a delay.
		/// </summary>
		private void StartAnimation()
		{
			if (this.animationStarted)
			{
				return;
			}
			animationStarted = true;

            if (isDisposed)
			{
				return;
			}

            Device.BeginInvokeOnMainThread(() =>
			{
				currentImageIndex = spriteAnimation.PictureIndexFrom;
				for (int i = spriteAnimation.PictureIndexFrom + 1; i <= spriteAnimation.PictureIndexTo; i++)
				{
					if (isDisposed)
					{
						return;
					}

					if (useOpacityForHiddenPictures)
                    {               
                        cachedImages[i - spriteAnimation.PictureIndexFrom].Opacity = 0;
                    }
					else
                    {                
                        cachedImages[i - spriteAnimation.PictureIndexFrom].IsVisible = false;
                    }
                }

				if (isDisposed)
				{
					return;
				}

				// Slot 0 holds the PictureIndexFrom frame, the one currentImageIndex was just set
				// to.
				if (useOpacityForHiddenPictures) cachedImages[0].Opacity = 1;
				else cachedImages[0].IsVisible = true;

                spriteAnimation.OnAnimationLoaded();


                // Waits 1000 ms only on the first start; restarts after DelayBetweenLoops begin at
                // once. The start time is reset here, so frame counting begins at zero.
                Task.Delay(firstAnimation ? 1000 : 0).ContinueWith(task =>
                {

                    firstAnimation = false;

                    startAnimationTime = DateTime.Now;
                    previousAnimationTime = startAnimationTime;
                    animationInProgress = true;

                    Device.StartTimer(TimeSpan.FromMilliseconds(spriteAnimation.FrameRate), TimerCallback);
                });
            });
		}

		/// <summary>
		/// The return value drives Device.StartTimer: false stops the timer and true schedules
		/// another tick.
		/// </summary>
		private bool TimerCallback()
		{
			if (isDisposed || !animationInProgress)
			{
				return false;
			}

			try
			{
				var time = DateTime.Now;

				var oldImageIndex = currentImageIndex;
                
                // The elapsed milliseconds are rounded up, cast to int and divided by FrameRate
                // using integer division. For example, 250.3 ms at a FrameRate of 100 gives 251 /
                // 100 = 2, so frame From+2 is shown.
                var nameIndex = (int)Math.Ceiling((time - startAnimationTime).TotalMilliseconds) / spriteAnimation.FrameRate;


                var newImageIndex = spriteAnimation.PictureIndexFrom + nameIndex;
                  
                // Past the last frame, the start time resets and the index wraps. Without AutoLoop
                // the timer stops and the last shown frame stays visible. With a positive
                // DelayBetweenLoops, the started flag is cleared and StartAnimation runs again
                // after the pause, which re-hides the frames and shows the first. Otherwise
                // playback continues from the first frame.
                if (newImageIndex > spriteAnimation.PictureIndexTo)
				{
					startAnimationTime = time;
					newImageIndex = spriteAnimation.PictureIndexFrom;

					if (!spriteAnimation.AutoLoop)
					{
						return false;
					}

					if (spriteAnimation.DelayBetweenLoops > 0)
					{
						animationStarted = false;
                        Task.Delay(spriteAnimation.DelayBetweenLoops).ContinueWith(t => this.StartAnimation());
						return false;
					}
				}

				if (useOpacityForHiddenPictures)
				{
					cachedImages[newImageIndex - spriteAnimation.PictureIndexFrom].Opacity = 1;
					cachedImages[oldImageIndex - spriteAnimation.PictureIndexFrom].Opacity = 0;
				}
				else
				{
					cachedImages[newImageIndex - spriteAnimation.PictureIndexFrom].IsVisible = true;
					cachedImages[oldImageIndex - spriteAnimation.PictureIndexFrom].IsVisible = false;
				}

				// Records the shown frame so the next tick knows which image to hide.
				currentImageIndex = newImageIndex;
				previousAnimationTime = time;
			}
			catch (Exception)
			{
			}

            // Even after a swallowed exception, the timer keeps running while animationInProgress
            // is true and the object has not been disposed.
            if (!isDisposed)
            {
                return animationInProgress;
            }
            else
            {
                return false;
            }

        }
    }
}
