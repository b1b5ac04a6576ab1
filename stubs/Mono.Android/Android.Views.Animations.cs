// Stand-in for Mono.Android's Android.Views.Animations namespace: an animation started on a view runs to its end
// at once (the device draws nothing): AnimationStart, the end state (FillAfter), AnimationEnd.
using System;

namespace Android.Views.Animations
{
    public enum Dimension { Absolute = 0, RelativeToSelf = 1, RelativeToParent = 2 }

    public interface IInterpolator : Android.Runtime.IJavaObject { }
    public class AccelerateInterpolator : Java.Lang.Object, IInterpolator { }
    public class DecelerateInterpolator : Java.Lang.Object, IInterpolator { }
    public class LinearInterpolator : Java.Lang.Object, IInterpolator { }

    public class Animation : Java.Lang.Object
    {
        public long Duration { get; set; }
        public long StartOffset { get; set; }
        public bool FillAfter { get; set; }
        public int RepeatCount { get; set; }
        public IInterpolator Interpolator { get; set; }
        public event EventHandler<AnimationStartEventArgs> AnimationStart;
        public event EventHandler<AnimationEndEventArgs> AnimationEnd;

        /// <summary>Applies the end state to the view.</summary>
        protected internal virtual void ApplyEnd(View view) { }

        internal void Run(View view)
        {
            AnimationStart?.Invoke(this, new AnimationStartEventArgs(this));
            if (FillAfter) ApplyEnd(view);
            AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this));
        }

        public class AnimationStartEventArgs : EventArgs { public AnimationStartEventArgs(Animation animation) { Animation = animation; } public Animation Animation { get; } }
        public class AnimationEndEventArgs : EventArgs { public AnimationEndEventArgs(Animation animation) { Animation = animation; } public Animation Animation { get; } }
    }

    public class AlphaAnimation : Animation
    {
        readonly float to;
        public AlphaAnimation(float fromAlpha, float toAlpha) { to = toAlpha; }
        /// <summary>
        /// Sets the view's Alpha property, whereas a real view animation changes only how the view
        /// is drawn; Scale, Translate and Rotate animations leave the view unchanged even with
        /// FillAfter.
        /// </summary>
        protected internal override void ApplyEnd(View view) => view.Alpha = to;
    }

    public class ScaleAnimation : Animation
    {
        public ScaleAnimation(float fromX, float toX, float fromY, float toY, Dimension pivotXType, float pivotXValue, Dimension pivotYType, float pivotYValue) { }
    }

    public class TranslateAnimation : Animation
    {
        public TranslateAnimation(float fromXDelta, float toXDelta, float fromYDelta, float toYDelta) { }
    }

    public class RotateAnimation : Animation
    {
        public RotateAnimation(float fromDegrees, float toDegrees, Dimension pivotXType, float pivotXValue, Dimension pivotYType, float pivotYValue) { }
    }

    public class AnimationSet : Animation
    {
        readonly System.Collections.Generic.List<Animation> animations = new System.Collections.Generic.List<Animation>();
        public AnimationSet(bool shareInterpolator) { }
        public void AddAnimation(Animation a) => animations.Add(a);
        protected internal override void ApplyEnd(View view) { foreach (var a in animations) a.ApplyEnd(view); }
    }
}
