/*
 * Declares an Image-derived control that carries only the settings and hooks for a frame-by-frame
 * picture animation and adds no playback logic of its own. Its bindable properties give the
 * inclusive frame range, the file name pattern, the frame timing and the looping behaviour.
 * SpriteAnimationForms reads these values to build and play the frames. It watches Animate through
 * PropertyChanged, calls OnAnimationLoaded once the first frame is in place, and tears itself down
 * when AnimationDisposedInvoke raises AnimationDisposed.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Ui.Controls
{
	public class SpriteAnimation : Image
	{
        public event EventHandler AnimationDisposed;
        public Action AnimationLoaded { get; set; }

        /// <summary>
        /// Raises AnimationDisposed with null event args; a subscribed SpriteAnimationForms then
        /// unhooks its handlers and drops its frames.
        /// </summary>
        public void AnimationDisposedInvoke()
        {
            AnimationDisposed?.Invoke(this, null);
        }

        /// <summary>
        /// Does nothing when no callback has been assigned.
        /// </summary>
        public void OnAnimationLoaded()
		{
            AnimationLoaded?.Invoke();
		}

		/// <summary>
		/// Changing Animate starts or stops playback in SpriteAnimationForms, because it listens
		/// for this property's change notification.
		/// </summary>
		public static readonly BindableProperty AnimateProperty =
			BindableProperty.Create("Animate", typeof(bool), typeof(SpriteAnimation), false, BindingMode.TwoWay);

		public bool Animate
		{
			get { return (bool)GetValue(AnimateProperty); }
			set { SetValue(AnimateProperty, value); }
		}

		/// <summary>
		/// Used as a string.Format pattern where {0} receives the frame index padded to five
		/// digits, so index 7 becomes 00007.
		/// </summary>
		public static readonly BindableProperty PictureBaseNameProperty =
			BindableProperty.Create("PictureBaseName", typeof(string), typeof(SpriteAnimation), string.Empty, BindingMode.TwoWay);

		public string PictureBaseName
		{
			get { return (string)GetValue(PictureBaseNameProperty); }
			set { SetValue(PictureBaseNameProperty, value); }
		}

		/// <summary>
		/// PictureIndexFrom and PictureIndexTo are both inclusive, so a range of 3 to 5 yields
		/// three frame images.
		/// </summary>
		public static readonly BindableProperty PictureIndexFromProperty =
			BindableProperty.Create("PictureIndexFrom", typeof(int), typeof(SpriteAnimation), 0, BindingMode.TwoWay);

		public int PictureIndexFrom
		{
			get { return (int)GetValue(PictureIndexFromProperty); }
			set { SetValue(PictureIndexFromProperty, value); }
		}

		public static readonly BindableProperty PictureIndexToProperty =
			BindableProperty.Create("PictureIndexTo", typeof(int), typeof(SpriteAnimation), 0, BindingMode.TwoWay);

		public int PictureIndexTo
		{
			get { return (int)GetValue(PictureIndexToProperty); }
			set { SetValue(PictureIndexToProperty, value); }
		}

		/// <summary>
		/// Milliseconds per frame, used both as the timer interval and as the divisor for elapsed
		/// time.
		/// </summary>
		public static readonly BindableProperty FrameRateProperty =
			BindableProperty.Create("FrameRate", typeof(int), typeof(SpriteAnimation), 0, BindingMode.TwoWay);

		public int FrameRate
		{
			get { return (int)GetValue(FrameRateProperty); }
			set { SetValue(FrameRateProperty, value); }
		}

		public static readonly BindableProperty AutoLoopProperty =
			BindableProperty.Create("AutoLoop", typeof(bool), typeof(SpriteAnimation), false, BindingMode.TwoWay);

		public bool AutoLoop
		{
			get { return (bool)GetValue(AutoLoopProperty); }
			set { SetValue(AutoLoopProperty, value); }
		}

		/// <summary>
		/// Milliseconds to pause before a loop restarts; 0 wraps straight back to the first frame.
		/// </summary>
		public static readonly BindableProperty DelayBetweenLoopsProperty =
			BindableProperty.Create("DelayBetweenLoops", typeof(int), typeof(SpriteAnimation), 0, BindingMode.TwoWay);

		public int DelayBetweenLoops
		{
			get { return (int)GetValue(DelayBetweenLoopsProperty); }
			set { SetValue(DelayBetweenLoopsProperty, value); }
		}

        public SpriteAnimation()
        {
         
        }
    }   
}
