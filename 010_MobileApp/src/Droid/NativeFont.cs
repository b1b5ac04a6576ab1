/*
 * Dependency service exposing display metrics to shared code: dp-to-pixel conversion, the user's
 * font scale and the screen density.
 */
using Android.Content;
using Android.Util;
using MobileApp.Droid;
using Xamarin.Forms;

[assembly: Dependency(typeof(NativeFont))]
namespace MobileApp.Droid
{
    public class NativeFont : INativeFont
    {
        public float GetNativeSize(float size)
        {
            DisplayMetrics displayMetrics = Android.App.Application.Context.Resources.DisplayMetrics;
            // Converts dp to pixels by multiplying by the density: 10 at density 2.75 gives 27.5.
            return TypedValue.ApplyDimension(ComplexUnitType.Dip, size, displayMetrics);
        }
        public float GetFontScale()
        {
            return Android.App.Application.Context.Resources.Configuration.FontScale;
        }
        public float GetDensity()
        {
            return Android.App.Application.Context.Resources.DisplayMetrics.Density;
        }
    }
}
