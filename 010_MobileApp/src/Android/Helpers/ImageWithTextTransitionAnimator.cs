/*
 * Cycles through a list of ticker images on two image views, cross-fading from one to the other
 * and fading title and subtitle text in and out over each new image. Start picks the entry for an
 * index, wrapping to zero past the end, and loads it into the view that is not current. It then
 * gives the current view a fade-out and the other view a fade-in. When the fade-in ends, and only
 * while ImagesOnScreen is true, it swaps the views' roles, runs the text fades and calls itself
 * with the next index. imageIndex, currentImageView and primaryImageDisplaying carry the position
 * from one step to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using FFImageLoading.Views;
using MobileApps.Common.Models;
using Android.Views.Animations;
using MobileApp.Android.Services;

namespace MobileApp.Android.Helpers
{
    public class ImageWithTextTransitionAnimator
    {
        /// <summary>
        /// The two views swap roles on each step: one shows the current image while the other
        /// receives the next one.
        /// </summary>
        ImageViewAsync image1;
        ImageViewAsync image2;
        ImageViewAsync currentImageView;
        ImageViewAsync transitioningImageView;
        TextView tvTitle;
        TextView tvSubTitle;
        /// <summary>
        /// Read by index in Start, so it must hold at least one entry whenever Start runs.
        /// </summary>
        public List<AppApiTickerImage> imageUrlsAndText;

        /// <summary>
        /// Index of the entry being loaded or shown; StartAnimations resumes from it.
        /// </summary>
        int imageIndex = 0;
        int textFadeEntryDelay;
        int fadeInDuration;
        int timeBetweenFades;
        int fadeOutDuration;
        Animation textDisplayHoldAnimationObject;
        Animation delayBetweenAnimations;
        Activity callingActivity;

        /// <summary>
        /// Assigned only when a fade-in finishes, so GetCurrent returns null until the first
        /// transition completes.
        /// </summary>
        AppApiTickerImage currentTickerImage;

        public AppApiTickerImage GetCurrent()
        {
            return currentTickerImage;
        }

        /// <summary>
        /// Defaults in milliseconds: 100 text delay, 1200 fade-in, 5000 hold between fades, 1200
        /// fade-out.
        /// </summary>
        public ImageWithTextTransitionAnimator(Activity callingActivity, ImageViewAsync imageView1, ImageViewAsync imageView2, TextView tvTitle, TextView tvSubTitle, List<AppApiTickerImage> imageUrlsAndText)
            : this(callingActivity, imageView1, imageView2, tvTitle, tvSubTitle, 100, 1200, 5000, 1200, imageUrlsAndText)
        {
        }
        /// <summary>
        /// True while image1 holds the shown image, which makes image2 the target for the next
        /// load.
        /// </summary>
        bool primaryImageDisplaying = true;

        public ImageWithTextTransitionAnimator(Activity callingActivity, ImageViewAsync imageView1, ImageViewAsync imageView2, TextView tvTitle, TextView tvSubTitle, int textFadeEntryDelay, int fadeInDuration, int timeBetweenFades, int fadeOutDuration, List<AppApiTickerImage> imageUrlsAndText, bool forever = true)
        {
            this.callingActivity = callingActivity;
            this.image1 = imageView1;
            this.image2 = imageView2;
            this.tvTitle = tvTitle;
            this.tvSubTitle = tvSubTitle;
            this.imageUrlsAndText = imageUrlsAndText;
            this.textFadeEntryDelay = textFadeEntryDelay;
            this.fadeInDuration = fadeInDuration;
            this.timeBetweenFades = timeBetweenFades;
            this.fadeOutDuration = fadeOutDuration;
        }

        /// <summary>
        /// Checked when each fade-in ends; false stops the chain after the transition in progress.
        /// </summary>
        public bool ImagesOnScreen { get; set; }

        /// <summary>
        /// With resuming true, Start re-attaches a fade-out to the current view and then calls
        /// itself with resuming false to load the entry at imageIndex.
        /// </summary>
        public void StartAnimations(bool first = false, bool resuming = true)
        {
            Start(imageIndex, fadingIn: false, first: first, resuming: resuming);
        }

        void Start(int currentIndex, bool fadingIn = true, bool first = false, bool resuming = false)
        {
            AppApiTickerImage tickerImage = null;
            // An index equal to Count wraps to 0. For example, with 3 entries, the step after
            // index 2 passes 3 and shows entry 0 again.
            if (currentIndex == imageUrlsAndText.Count())
            {
                currentIndex = 0;
                this.imageIndex = 0;
            }
            else
            {
                this.imageIndex = currentIndex;
            }

            tickerImage = imageUrlsAndText[imageIndex];
            // On the first call no view is current yet, so image1 is used.
            currentImageView = currentImageView ?? image1;
            if (primaryImageDisplaying)
            {
                transitioningImageView = image2;
            }
            else
            {
                transitioningImageView = image1;
            }

            // Makes the text visible again and recurses with the same index, so the same entry is
            // loaded rather than the next one.
            if (resuming)
            {
                tvTitle.Visibility = ViewStates.Visible;
                tvSubTitle.Visibility = ViewStates.Visible;

                var fadeoutAnimation = new AlphaAnimation(1f, 0f);
                fadeoutAnimation.Interpolator = new AccelerateInterpolator();
                fadeoutAnimation.StartOffset = timeBetweenFades;
                fadeoutAnimation.Duration = fadeOutDuration;
                currentImageView.Animation = (fadeoutAnimation);
                Start(currentIndex, false, resuming: false);
            }
            else
            {
                // The load runs asynchronously, and the fades below are attached without waiting
                // for it.
                CacheHelper.LoadImageFromUrlOrCachedAsync(callingActivity, transitioningImageView, tickerImage.ImageUrl);
                var fadeoutAnimation = new AlphaAnimation(1f, 0f);
                fadeoutAnimation.Interpolator = new AccelerateInterpolator();
                // On the first run the fade starts at once; on later runs the shown image is held
                // for timeBetweenFades first.
                fadeoutAnimation.StartOffset = first ? 0 : timeBetweenFades;
                fadeoutAnimation.Duration = fadeOutDuration;
                currentImageView.Animation = (fadeoutAnimation);

                Animation fadeInAnimation = null;

                    fadeInAnimation = new AlphaAnimation(0f, 1f);
                    fadeInAnimation.Interpolator = new DecelerateInterpolator();
                    fadeInAnimation.StartOffset = first ? 0 : timeBetweenFades;
                    fadeInAnimation.Duration = fadeInDuration;

                // The handler captures tickerImage, so the text and currentTickerImage match the
                // image that just faded in.
                fadeInAnimation.AnimationEnd += (object sender, Animation.AnimationEndEventArgs args) => {

                    currentTickerImage = tickerImage;
                    if (ImagesOnScreen)
                    {
                        this.primaryImageDisplaying = !this.primaryImageDisplaying;
                        tvTitle.Visibility = ViewStates.Visible;
                        tvSubTitle.Visibility = ViewStates.Visible;
                        var textFadeInAnimation = new AlphaAnimation(0f, 1f);
                        textFadeInAnimation.StartOffset = textFadeEntryDelay;
                        textFadeInAnimation.Duration = fadeInDuration;
                        // The text is set when the fade-in starts, so the old text stays until the
                        // new fade begins. Entries with IsTitleShownOnTile false hide both views
                        // instead.
                        textFadeInAnimation.AnimationStart += (sender2, args2) => {
                            if (tickerImage.IsTitleShownOnTile)
                            {
                                tvTitle.Text = tickerImage.Title.ToUpper();
                                tvSubTitle.Text = tickerImage.SubTitle;

                                tvTitle.Visibility = ViewStates.Visible;
                                tvSubTitle.Visibility = ViewStates.Visible;
                            }
                            else
                            {
                                tvTitle.Text = null;
                                tvSubTitle.Text = null;

                                tvTitle.Visibility = ViewStates.Invisible;
                                tvSubTitle.Visibility = ViewStates.Invisible;
                            }
                        };
                        textFadeInAnimation.AnimationEnd += (sender2, args2) => {
                            var textFadeOutAnimation = new AlphaAnimation(1f, 0f);
                            // With the defaults, the fade-out waits 100 + 1800 = 1900 ms after the
                            // text fade-in ends.
                            textFadeOutAnimation.StartOffset = textFadeEntryDelay + (int)((double)fadeInDuration * 1.5);
                            textFadeOutAnimation.Duration = this.fadeInDuration;
                            textFadeOutAnimation.AnimationEnd += (sender3, args3) => {
                                // Hides the views once faded, so they stay invisible rather than
                                // snapping back to full alpha.
                                tvTitle.Visibility = ViewStates.Invisible;
                                tvSubTitle.Visibility = ViewStates.Invisible;
                            };
                            tvTitle.StartAnimation(textFadeOutAnimation);
                            tvSubTitle.StartAnimation(textFadeOutAnimation);
                        };
                        tvTitle.StartAnimation(textFadeInAnimation);
                        tvSubTitle.StartAnimation(textFadeInAnimation);
                        // The view that just faded in becomes the one to fade out on the next
                        // step.
                        this.currentImageView = transitioningImageView;
                        // Called from inside the fade-in handler, so each step starts only after
                        // the previous image has finished appearing.
                        Start(currentIndex + 1, !fadingIn);
                    }
                };
                transitioningImageView.Animation = (fadeInAnimation);
            }
        }
    }
}
