/*
 * Renders a SpriteAnimationSequence on Android. Each sequence's frames are loaded as drawable
 * resources on a background task into one one-shot AnimationDrawable per sequence, and these play
 * as the ImageView's background. OnElementChanged picks the starting sequence, loads every frame,
 * reports progress through OnAnimationLoaded and, once loading ends, starts playback on the main
 * thread. StartAnimation plays one sequence and then schedules itself again after that sequence's
 * duration. It picks the next sequence from the element's NextSequence queue, replays a looping
 * sequence, or moves to the following entry in Sequences. The AnimationDisposed event sets
 * isDisposed, which the loading and playback steps check, and releases the drawables.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using MobileApp.Ui.Controls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AndroidX.Core.Content;
using System.ComponentModel;

namespace MobileApp.Droid.Control
{
    public class SpriteAnimationSequenceRenderer : ImageRenderer
    {
        private Context context;

        /// <summary>
        /// One AnimationDrawable per entry of Sequences, in the same order, so StartAnimation finds
        /// a sequence's drawable by that sequence's index in Sequences; filled by the loading task
        /// and cleared on disposal.
        /// </summary>
        private IList<AnimationDrawable> animations;

        /// <summary>
        /// Makes DecodeSampledBitmapFromStream measure bounds and compute InSampleSize only for the
        /// first image; later calls reuse the options as they were left.
        /// </summary>
        private bool isFirstImage = true;

        /// <summary>
        /// Stops StartAnimation from starting a second playback chain while one sequence's timer is
        /// pending; the timer continuation clears it.
        /// </summary>
        private bool isAnimationStarted = false;

        /// <summary>
        /// False until the current sequence has been shown once; while it is false, StartAnimation
        /// shows the current non-looping sequence again instead of advancing.
        /// </summary>
        private bool isCurrentAnimationPlayed = false;

        /// <summary>
        /// Set by the element's AnimationDisposed event and never cleared; once true, loading and
        /// playback do no further work.
        /// </summary>
        private bool isDisposed = false;

        private AnimationSequence currentAnimation;

        /// <summary>
        /// Drawables keyed by frame index, so an index shared by several sequences (for example a
        /// forward and a reverse run over the same range) is loaded only once per pass; cleared at
        /// the start and end of each load.
        /// </summary>
        private IDictionary<int, Drawable> cachedFrame = new Dictionary<int, Drawable>();

        public SpriteAnimationSequenceRenderer(Context context) : base(context)
        {
            this.context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
        {
            base.OnElementChanged(e);

            // Runs only when a native view exists and an element is attached; the element is used
            // as a SpriteAnimationSequence.
            if (Control != null && e.NewElement != null)
            {
                var spriteAnimationSequence = e.NewElement as SpriteAnimationSequence;
                spriteAnimationSequence.AnimationDisposed += SpriteAnimation_AnimationDisposed;

                // A queued NextSequence entry takes priority as the starting sequence and is
                // removed from the queue so StartAnimation does not play it twice; otherwise the
                // first of Sequences is used.
                this.currentAnimation = (spriteAnimationSequence.NextSequence?.FirstOrDefault());
                this.isCurrentAnimationPlayed = false;

                if (currentAnimation == null)
                {
                    currentAnimation = spriteAnimationSequence.Sequences.First();
                }
                else
                {
                    spriteAnimationSequence.NextSequence.Remove(currentAnimation);
                }

                // Replaced before the load task starts, so the task fills a fresh list in
                // Sequences order.
                animations = new List<AnimationDrawable>();

                // Frames are loaded off the main thread, but each one is still added to its
                // drawable through BeginInvokeOnMainThread.
                Task.Run(() =>
                {
                    using (BitmapFactory.Options options = new BitmapFactory.Options())
                    {
                        cachedFrame.Clear();

                        var firstPartLoaded = false;
                        // total counts |ToIndex - FromIndex| per sequence, which is one less than
                        // the frames loaded, so count can pass total. Example: sequences 0..9 and
                        // 10..19 give total 18 for 20 frames. With LoadPercentageAnimationLoaded
                        // 0.5 the event fires on the second sequence's first frame, where count 11
                        // / 18 ≈ 0.61.
                        var total = spriteAnimationSequence.Sequences.Sum(s => Math.Abs(s.ToIndex - s.FromIndex));
                        var count = 0;

                        var firstIteration = true;

                        foreach (var sequence in spriteAnimationSequence.Sequences)
                        {
                            AnimationDrawable animation = new AnimationDrawable();
                            // OneShot stops each drawable after its last frame; repetition comes
                            // from StartAnimation rescheduling itself.
                            animation.OneShot = true;
                            animations.Add(animation);

                            // A FromIndex greater than ToIndex plays the frames backwards, e.g. 10
                            // down to 0.
                            if (sequence.ToIndex >= sequence.FromIndex)
                            {
                                for (var index = sequence.FromIndex; index <= sequence.ToIndex; index++)
                                {
                                    LoadImageForIndex(spriteAnimationSequence, sequence, options, animation, index);

                                    count++;
                                    // Frames of the first sequence are never checked, so the
                                    // loaded event waits at least until the first sequence is
                                    // complete.
                                    if (!firstIteration)
                                    {
                                        if (!firstPartLoaded)
                                        {
                                            if ((double)count / (double)total >= spriteAnimationSequence.LoadPercentageAnimationLoaded)
                                            {
                                                firstPartLoaded = true;
                                                spriteAnimationSequence.OnAnimationLoaded();
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                for (var index = sequence.FromIndex; index >= sequence.ToIndex; index--)
                                {
                                    LoadImageForIndex(spriteAnimationSequence, sequence, options, animation, index);

                                    count++;
                                    if (!firstIteration)
                                    {
                                        if (!firstPartLoaded)
                                        {
                                            if ((double)count / (double)total >= spriteAnimationSequence.LoadPercentageAnimationLoaded)
                                            {
                                                firstPartLoaded = true;
                                                spriteAnimationSequence.OnAnimationLoaded();
                                            }
                                        }
                                    }
                                }
                            }

                            firstIteration = false;
                        }

                        // The cache is needed only while frames are being added; clearing it drops
                        // these references once every frame has gone to its AnimationDrawable.
                        cachedFrame.Clear();

                        // Raises the event at the end if the threshold was never reached, for
                        // example with a single sequence whose frames are never checked, so it
                        // fires exactly once per load.
                        if (!firstPartLoaded)
                        {
                            firstPartLoaded = true;
                            spriteAnimationSequence.OnAnimationLoaded();
                        }

                        // This is queued after every frame addition posted by LoadImageForIndex.
                        // Playback starts here only if Animate is set; otherwise a later change of
                        // Animate to true starts it.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            if (spriteAnimationSequence.Animate)
                            {
                                var firstAnimation = animations.First();
                                SafeSetBackgroundDrawable(firstAnimation);
                                StartAnimation(spriteAnimationSequence);
                            }
                        });
                    }
                });
            }
        }

        /// <summary>
        /// Sets the view's background unless the renderer is disposed or has no view; exceptions
        /// from the native call are swallowed so a torn-down view does not crash a load or timer
        /// callback.
        /// </summary>
        private void SafeSetBackgroundDrawable(Drawable background)
        {
            if (!isDisposed && Control != null)
            {
                try
                {
                    Control?.SetBackgroundDrawable(background);
                }
                catch (Exception e)
                {
                }
            }
        }

        /// <summary>
        /// Starts the background if it is an AnimationDrawable and sets the ImageView's image alpha
        /// to 0, so only the animated background is visible; exceptions are swallowed.
        /// </summary>
        private void SafeBackgroundDrawableStart()
        {
            if (!isDisposed)
            {
                try
                {
                    var control = Control;
                    if (control != null)
                    {
                        (control.Background as AnimationDrawable)?.Start();
                        control.ImageAlpha = 0;
                    }
                }
                catch (Exception e)
                {
                }
            }
        }

        /// <summary>
        /// Adds one frame to animation. It reuses the cached drawable if this index was loaded
        /// earlier in the pass; otherwise it resolves the drawable by name and caches it. Nothing
        /// is added once disposed or when no drawable is found, so that sequence ends up with fewer
        /// frames.
        /// </summary>
        private void LoadImageForIndex(SpriteAnimationSequence spriteAnimationSequence, AnimationSequence sequence, BitmapFactory.Options options, AnimationDrawable animation, int index)
        {
            if (isDisposed)
            {
                return;
            }

            if (cachedFrame.ContainsKey(index))
            {
                var cachedImage = cachedFrame[index];
                Device.BeginInvokeOnMainThread(() =>
                {
                    animation?.AddFrame(cachedImage, spriteAnimationSequence.FrameRate);
                });

                return;
            }

            // sequence.FileName is a format string whose {0} receives the five-digit index plus
            // ".png": index 7 puts "00007.png" in that slot.
            var fileName = string.Format(sequence.FileName, index.ToString("00000") + ".png");

            // Only the file name without its extension is used, as the name of a drawable
            // resource.
            var animationImage = DrawableFromResources(context, options, fileName, (int)System.Math.Round(spriteAnimationSequence.WidthRequest), (int)System.Math.Round(spriteAnimationSequence.HeightRequest));
            if (isDisposed || animationImage == null)
            {
                return;
            }

            if (!cachedFrame.ContainsKey(index))
            {
                cachedFrame.Add(index, animationImage);
            }

            // AddFrame runs on the main thread; FrameRate is the frame duration, which
            // AnimationDrawable takes in milliseconds.
            Device.BeginInvokeOnMainThread(() =>
            {
                animation?.AddFrame(animationImage, spriteAnimationSequence.FrameRate);
            });
        }

        /// <summary>
        /// Plays the next sequence and schedules the following call. Returns at once when disposed,
        /// when a timer for the current sequence is still pending, or when no element is given.
        /// </summary>
        private void StartAnimation(SpriteAnimationSequence spriteAnimationSequence)
        {
            if (isDisposed)
            {
                return;
            }

            if (isAnimationStarted)
            {
                return;
            }

            if (spriteAnimationSequence == null)
            {
                return;
            }

            // Set before the main-thread work is queued, so another call made meanwhile, such as
            // one from an Animate change, returns early.
            this.isAnimationStarted = true;
            if (!isDisposed)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Selection order: a queued NextSequence entry comes first. Otherwise a
                    // non-looping sequence that has already played moves on to the next entry of
                    // Sequences, wrapping from last to first. A looping sequence, or one not yet
                    // played, is shown again.
                    if (spriteAnimationSequence.NextSequence != null && spriteAnimationSequence.NextSequence.Count() > 0)
                    {
                        this.currentAnimation = spriteAnimationSequence.NextSequence.First();

                        spriteAnimationSequence.NextSequence.RemoveAt(0);
                    }
                    else if (!this.currentAnimation.Loop && this.isCurrentAnimationPlayed)
                    {
                        // Example: with three sequences and the current one at index 2, nextindex
                        // is 3 and 3 % 3 selects index 0.
                        var nextindex = spriteAnimationSequence.Sequences.IndexOf(this.currentAnimation) + 1;
                        this.currentAnimation = spriteAnimationSequence.Sequences[nextindex % spriteAnimationSequence.Sequences.Count];
                    }

                    this.isCurrentAnimationPlayed = true;
                    var index = spriteAnimationSequence.Sequences.IndexOf(this.currentAnimation);

                    AnimationDrawable currentAnimationDrawable = null;

                    // Drawables are added as loading proceeds, so a sequence not loaded yet has no
                    // drawable and the background is cleared for this round.
                    if (index < animations.Count)
                    {
                        currentAnimationDrawable = animations[index];
                    }

                    SafeSetBackgroundDrawable(currentAnimationDrawable);
                    SafeBackgroundDrawableStart();

                    if (!isDisposed && spriteAnimationSequence.Animate)
                    {
                        // The wait is |ToIndex - FromIndex| frame durations; frames 0..24 at
                        // FrameRate 40 wait 24 * 40 = 960 ms for 25 frames. After it, the drawable
                        // is stopped and the next sequence chosen, unless disposed or Animate is
                        // off.
                        Task.Delay(Math.Abs(this.currentAnimation.ToIndex - this.currentAnimation.FromIndex) * spriteAnimationSequence.FrameRate).ContinueWith(t =>
                        {
                            if (!isDisposed)
                            {
                                // Cleared even when Animate is off, so a later Animate change can
                                // start a new chain.
                                this.isAnimationStarted = false;
                                if (spriteAnimationSequence.Animate)
                                {
                                    currentAnimationDrawable?.Stop();
                                    StartAnimation(spriteAnimationSequence);
                                }
                            }
                        });
                    }
                });
            }
        }

        /// <summary>
        /// Marks the renderer disposed first so pending loads and timers stop, then clears the
        /// background and restores the image alpha. Each drawable is stopped, its frames' callbacks
        /// are detached, and it is disposed.
        /// </summary>
        private void SpriteAnimation_AnimationDisposed(object sender, EventArgs e)
        {
            isDisposed = true;

            SafeSetBackgroundDrawable(null);

            foreach (var animation in animations)
            {
                if (animation != null)
                {
                    Control.ImageAlpha = 255;

                    animation.Stop();
                    for (int j = 0; j < animation.NumberOfFrames; j++)
                    {
                        animation.GetFrame(j).SetCallback(null);
                    }

                    animation.Dispose();
                }
            }

            animations.Clear();
        }

        /// <summary>
        /// Starts playback when Animate turns true; StartAnimation ignores the call while a chain
        /// is already running.
        /// </summary>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == nameof(SpriteAnimationSequence.Animate) && (sender as SpriteAnimationSequence).Animate)
            {
                StartAnimation(Element as SpriteAnimationSequence);
            }
        }

        /// <summary>
        /// Decodes an app asset file with the given options; an IOException gives null.
        /// </summary>
        public Bitmap BitmapFromAsset(Context context, BitmapFactory.Options options, String filePath, int widthRequest, int heightRequest)
        {
            AssetManager assets = context.Assets;
            Bitmap bitmap = null;

            try
            {
                using (InputStreamInvoker istr = assets.Open(filePath) as InputStreamInvoker)
                {
                    bitmap = BitmapFactory.DecodeStream(istr, null, options);
                }
            }
            catch (Java.IO.IOException e)
            {
            }

            return bitmap;
        }

        /// <summary>
        /// Builds a Drawable straight from an app asset stream; an IOException gives null.
        /// </summary>
        public Drawable DrawableFromAsset(Context context, BitmapFactory.Options options, String filePath, int widthRequest, int heightRequest)
        {
            AssetManager assets = context.Assets;
            Drawable background = null;

            try
            {
                using (InputStreamInvoker istr = assets.Open(filePath) as InputStreamInvoker)
                {
                    background = Drawable.CreateFromStream(istr, null);
                }
            }
            catch (Java.IO.IOException e)
            {
            }

            return background;
        }

        /// <summary>
        /// Looks up the drawable resource in the app package whose name is the file name without
        /// its extension. An unmatched name gives identifier 0, and the NotFoundException that
        /// follows is caught, so the result is null.
        /// </summary>
        public Drawable DrawableFromResources(Context context, BitmapFactory.Options options, String filePath, int widthRequest, int heightRequest)
        {
            Drawable background = null;

            try
            {
                var id = Resources.GetIdentifier(System.IO.Path.GetFileNameWithoutExtension(filePath), "drawable", Android.App.Application.Context.PackageName);
                background = ContextCompat.GetDrawable(this.context, id);
            }
            catch (Java.IO.IOException e)
            {
            }
            catch (Android.Content.Res.Resources.NotFoundException e)
            {
            }

            return background;
        }

        /// <summary>
        /// Same lookup as DrawableFromResources, returning the bitmap of the drawable when it is a
        /// BitmapDrawable.
        /// </summary>
        public Bitmap BitmapFromResources(Context context, BitmapFactory.Options options, String filePath, int widthRequest, int heightRequest)
        {
            Bitmap b = null;

            try
            {
                var id = Resources.GetIdentifier(System.IO.Path.GetFileNameWithoutExtension(filePath), "drawable", Android.App.Application.Context.PackageName);
                b = (ContextCompat.GetDrawable(this.context, id) as BitmapDrawable).Bitmap;
            }
            catch (Java.IO.IOException e)
            {
            }

            return b;
        }

        /// <summary>
        /// On the first image it measures the stream to choose InSampleSize, rewinds and then
        /// decodes. Once isFirstImage is false, later calls decode with the options left from the
        /// first image.
        /// </summary>
        public Bitmap DecodeSampledBitmapFromStream(BitmapFactory.Options options, InputStreamInvoker istr, int reqWidth, int reqHeight)
        {
            if (isFirstImage)
            {
                // First decode with inJustDecodeBounds=true to check dimensions
                options.InJustDecodeBounds = true;
                BitmapFactory.DecodeStream(istr, null, options);

                // Calculate inSampleSize
                options.InSampleSize = CalculateInSampleSize(options, reqWidth, reqHeight);
                // The bounds-only pass has read through the stream, so it is rewound before the
                // real decode.
                istr.BaseInputStream.Reset();

                this.isFirstImage = false;
            }

            // Decode bitmap with inSampleSize set
            options.InJustDecodeBounds = false;
            return BitmapFactory.DecodeStream(istr, null, options);
        }

        /// <summary>
        /// Returns 1 when the image already fits. Example: a 1000 x 2000 (width x height) image
        /// requested at 200 x 300 gives halves 500 and 1000. The loop doubles to 2 (1000 &gt; 300
        /// and 500 &gt; 200), then to 4 (500 &gt; 300 and 250 &gt; 200), and stops at 4 because 250
        /// is not above 300.
        /// </summary>
        public static int CalculateInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            // Raw height and width of image
            int height = options.OutHeight;
            int width = options.OutWidth;
            int inSampleSize = 1;

            if (height > reqHeight || width > reqWidth)
            {
                int halfHeight = height / 2;
                int halfWidth = width / 2;

                // Calculate the largest inSampleSize value that is a power of 2 and keeps both
                // height and width larger than the requested height and width.
                while ((halfHeight / inSampleSize) > reqHeight
                        && (halfWidth / inSampleSize) > reqWidth)
                {
                    inSampleSize *= 2;
                }
            }

            return inSampleSize;
        }
    }
}
