/*
 * Measures the pixel width of text in a font loaded from the app assets, returning 0 when UiHelper
 * cannot resolve the font name. fontSize is used directly as the Paint text size in pixels, and
 * the result is the advance width from MeasureText.
 */
using Android.Content.Res;
using Android.Util;
using MobileApp.PlatformsHooks;
using MobileApp.Ui.Helpers;
using Paint = Android.Graphics.Paint;

namespace MobileApp.Platforms.Android.Hooks
{
    public class TextHook : ITextHook
    {
        public double TextWidth(string text, string font, int fontSize)
        {
            var fontfamily = UiHelper.GetFontFamily(font);
            if (fontfamily != null)
            {
                Paint paint = new Paint();
                paint.TextSize = fontSize;
                paint.SetTypeface(global::Android.Graphics.Typeface.CreateFromAsset(MainActivity.Instance.Assets, fontfamily));
                global::Android.Graphics.Rect bounds = new global::Android.Graphics.Rect();
                paint.GetTextBounds(text, 0, text.Length, bounds);
                float width = paint.MeasureText(text);
                return width;
            }

            return 0;
        }
    }
}
