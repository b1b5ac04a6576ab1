/*
 * Cycles a TextView through a list of strings forever by chaining four alpha animations: fade in,
 * hold, fade out, then a hidden pause before fading in again. Each animation is started from the
 * end handler of the one before it. The next string is set as each fade-in starts.
 */
using Android.Views.Animations;
using Android.Widget;

namespace MobileApp.Android.Helpers
{
	public class TextTransitionAnimator
	{
		private TextView blobText;
		private Animation fadeiInAnimationObject;
		private Animation textDisplayAnimationObject;
		private Animation delayBetweenAnimations;
		private Animation fadeOutAnimationObject;
		private int fadeEffectDuration;
		private int delayDuration;
		private int displayLength;
		public string[] text = new string[] { "" };
		public int position = 0;

		/// <summary>
		/// The defaults give 1000 ms fades, a 1500 ms hold and a 1000 ms pause, so one string takes
		/// 1000+1500+1000+1000 = 4500 ms.
		/// </summary>
		public TextTransitionAnimator(TextView textV, string[] textList) : this(textV, 1000, 1000, 1500, textList)
		{
		}

		public TextTransitionAnimator(TextView textView, int fadeEffectDuration, int delayDuration, int displayLength, string[] textList)
		{
			blobText = textView;
			text = textList;
			this.fadeEffectDuration = fadeEffectDuration;
			this.delayDuration = delayDuration;
			this.displayLength = displayLength;
			InnitializeAnimation();
		}

		private void InnitializeAnimation()
		{
			fadeiInAnimationObject = new AlphaAnimation(0f, 1f);
			fadeiInAnimationObject.Duration = fadeEffectDuration;
			textDisplayAnimationObject = new AlphaAnimation(1f, 1f);
			textDisplayAnimationObject.Duration = displayLength;
			// Alpha 0 to 0 keeps the text invisible during the pause, just as 1 to 1 above holds
			// it fully shown.
			delayBetweenAnimations = new AlphaAnimation(0f, 0f);
			delayBetweenAnimations.Duration = delayDuration;
			fadeOutAnimationObject = new AlphaAnimation(1f, 0f);
			fadeOutAnimationObject.Duration = fadeEffectDuration;

			fadeiInAnimationObject.AnimationStart += (sender, args) =>
			{
				// position wraps to 0 once it passes the end, so with three strings the order is
				// 0, 1, 2, 0 and so on. The list must have at least one entry.
				if (position >= text.Length) position = 0;
				blobText.SetText(text[position], TextView.BufferType.Normal);
				position++;
			};
			fadeiInAnimationObject.AnimationEnd += (sender, args) =>
			{
				blobText.StartAnimation(textDisplayAnimationObject);
			};
			textDisplayAnimationObject.AnimationEnd += (sender, args) =>
			{
				blobText.StartAnimation(fadeOutAnimationObject);
			};
			fadeOutAnimationObject.AnimationEnd += (sender, args) =>
			{
				blobText.StartAnimation(delayBetweenAnimations);
			};
			delayBetweenAnimations.AnimationEnd += (sender, args) =>
			{
				blobText.StartAnimation(fadeiInAnimationObject);
			};
		}

		public void StartAnimation()
		{
			blobText.StartAnimation(fadeiInAnimationObject);
		}
	}
}
