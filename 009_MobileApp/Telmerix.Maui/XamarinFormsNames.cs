// The Xamarin.Forms names that the files shared by both generations call (Common/ApiContainer, the Specific
// constants, Ui/Platform/PlatformHelper, Ui/UiConstants), given in this generation on MAUI's types: Forms' Color
// was a struct with named colours, its alpha and luminosity as properties; its Device.OnPlatform took a value for
// Windows Phone as well.
using MobileApp.Ui.Helpers;

namespace MobileApp
{
    internal static class XamarinFormsNames
    {
        extension(Color)
        {
            public static Color Black => Colors.Black;

            public static Color White => Colors.White;
        }

        extension(Color color)
        {
            public double A => color.Alpha;

            public double Luminosity => color.GetLuminosity();

            // Color? of Forms: a colour given or not.
            public bool HasValue => color != null;

            public Color Value => color;
        }

        extension(UiHelper)
        {
            // Windows Phone is no platform of this generation: its value is never taken.
            public static T DeviceOnPlatform<T>(T iOS, T android, T winPhone) => UiHelper.DeviceOnPlatform(iOS, android);
        }
    }
}
