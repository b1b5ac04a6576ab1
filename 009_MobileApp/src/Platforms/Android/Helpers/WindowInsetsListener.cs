/*
 * On API 35 and above, takes over system bar and display cutout insets for the view it is attached
 * to. It paints a vertical gradient behind the bars, pads the view so content sits between them,
 * records half the bottom inset in DeviceHook.SafeAreaBottomIntern and consumes the insets. On
 * older versions the insets are returned unchanged.
 */
using System;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using AndroidX.Core.View;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using MobileApp.Platforms.Android.Hooks;
using Color = Microsoft.Maui.Graphics.Color;
using Colors = Microsoft.Maui.Graphics.Colors;
using Android.Graphics.Drawables;
using Microsoft.Maui.Controls.Platform;

namespace MobileApp.Platforms.Android.Helpers;

public class WindowInsetsListener : Java.Lang.Object, IOnApplyWindowInsetsListener
{
    public static Color StatusColor { get; set; } = Colors.White;
    public WindowInsetsCompat OnApplyWindowInsets(global::Android.Views.View v, WindowInsetsCompat insets)
    {
        if ((int)Build.VERSION.SdkInt >= 35)
        {
            var statusInset = insets.GetInsets(WindowInsetsCompat.Type.SystemBars() | WindowInsetsCompat.Type.DisplayCutout());
            _ = App.DeviceSystemTheme;
            // Four evenly spaced stops give solid StatusColor over the top third, a blend over the
            // middle third and the fixed color over the bottom third.
            int[] colors = { StatusColor.ToInt(), StatusColor.ToInt(), Color.FromArgb("#F3F3F3").ToInt(), Color.FromArgb("#F3F3F3").ToInt() };
            GradientDrawable shader = new GradientDrawable(GradientDrawable.Orientation.TopBottom, colors);
            shader.SetCornerRadius(0);
            shader.SetGradientType(GradientType.LinearGradient); //<-- here you set the gradient type
            v.SetBackground(shader);
            v.SetPadding(0, statusInset.Top, 0, statusInset.Bottom);

            // Integer division halves the inset: a 63 px bottom inset stores 31.
            DeviceHook.SafeAreaBottomIntern = statusInset.Bottom / 2;
            // Returning Consumed stops the insets from being dispatched further, so child views do
            // not add their own padding for the bars a second time.
            return WindowInsetsCompat.Consumed;
        }
        else
        {
            return insets;
        }
    }
}
