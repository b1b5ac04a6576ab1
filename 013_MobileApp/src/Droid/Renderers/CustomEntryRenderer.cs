/*
 * Gives Android entries a rounded, bordered background. For a CustomEntry, its
 * InputBackgroundColor and BorderColor are used; for any other Entry, both fall back to white. The
 * new drawable replaces the native background, and horizontal padding is set in
 * density-independent units while the vertical padding is kept.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using MobileApp.Droid.Renderers;
using NV.Xamarin.Forms.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace MobileApp.Droid.Renderers
{
    public class CustomEntryRenderer : EntryRenderer
    {
        public CustomEntryRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            // Control is null when no native view exists, so there is nothing to style.
            if (Control == null)
                return;

            // Create a GradientDrawable for Entry background
            var gD = new GradientDrawable();

            // Set Entry Background color
            var color = (Element as CustomEntry)?.InputBackgroundColor.ToAndroid() ?? Android.Graphics.Color.White;
            var borderColor = (Element as CustomEntry)?.BorderColor.ToAndroid() ?? Android.Graphics.Color.White;
            gD.SetColor(color);

            // Set border radius
            gD.SetCornerRadius(10f);

            // Set border width and color
            gD.SetStroke(2, borderColor);

            // Set internal padding
            int paddingLeftRight = 8;
            var scale = Context.Resources.DisplayMetrics.Density;
            // With 8 dp at a density of 2.0, this gives 16 pixels on each side; the cast drops any
            // fraction.
            int paddingLeftRightPixel = (int)(paddingLeftRight * scale);
            Control.SetPadding(
                paddingLeftRightPixel,
                Control.PaddingTop,
                paddingLeftRightPixel,
                Control.PaddingBottom
                );

            // Finally, replace Entry background
            Control.SetBackground(gD);
        }
    }
}
