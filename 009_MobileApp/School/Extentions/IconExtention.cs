/*
 * Maps a FontAwesome style to the font family string the platform expects: iOS gets the family
 * name alone, and other platforms get the font file name, "#" and the family name.
 */
using Xamarin.Forms;

namespace MobileApp.Extentions
{
    /// <summary>
    /// Font families of the FontAwesome icon fonts bundled with the app.
    /// </summary>
    public static class IconExtention
    {
        public enum FontAwesomeType
        {
            regular,
            solid,
            brand
        }

        public static string GetIconFontFamily(FontAwesomeType type)
        {
            switch (type)
            {
                case FontAwesomeType.brand:
                    return Device.RuntimePlatform == Device.iOS ? "FontAwesome5Brands-Regular" : "fa-brands-400.ttf#FontAwesome5Brands-Regular";
                case FontAwesomeType.solid:
                    return Device.RuntimePlatform == Device.iOS ? "FontAwesome5Free-Solid" : "fa-solid-900.ttf#FontAwesome5Free-Solid";
                // Regular lands here, as does any cast value outside the enum.
                default:
                    return Device.RuntimePlatform == Device.iOS ? "FontAwesome5Free-Regular" : "fa-regular-400.ttf#FontAwesome5Free-Regular";
            }
        }
    }
}
