/*
 * Spins an ImageView about its own centre with a fast, constant-speed rotation animation that
 * starts at once on the view.
 */
using Android.Views.Animations;
using Android.Widget;

namespace MobileApp.Android.Helpers
{
    public static class AnimationHelper
    {
        public static void RotateAnimation(this ImageView imageView)
        {
            float fromDegrees = 0f;
            float toDegrees = -3600f;
            // The class is named in full because, inside a method named RotateAnimation, the bare
            // name would mean the method and not the framework class. The 0.5 relative-to-self
            // pivots put the axis at the view's centre.
            global::Android.Views.Animations.RotateAnimation anim = new global::Android.Views.Animations.RotateAnimation
            (fromDegrees, toDegrees, Dimension.RelativeToSelf, 0.5f, Dimension.RelativeToSelf, 0.5f);

            anim.Interpolator = new LinearInterpolator();
            // RepeatCount 3 gives four runs in all. Each run turns -3600 degrees, ten full
            // counterclockwise turns, in 50 ms.
            anim.RepeatCount = 3;
            anim.Duration = 50;

            imageView.StartAnimation(anim);
        }
    }
}
