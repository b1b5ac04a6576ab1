/*
 * Adds an implicit NavigationPage style to the application's resources, so every NavigationPage
 * without its own style gets the configured title background and action text colours on its bar.
 */
using Xamarin.Forms;

namespace MobileApp.Shared.Helpers
{
    public static class StyleHelper
    {
        public static void ApplyDynamicStyles(Application application)
        {
            var navigationPageStyle = new Style(typeof(NavigationPage))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = NavigationPage.BarBackgroundColorProperty,
                        Value = Settings.Colours.NavigationTitleBackground
                    },
                    new Setter
                    {
                        Property = NavigationPage.BarTextColorProperty,
                        Value = Settings.Colours.PrimaryActionText
                    }
                }
            };

            // An implicit style is keyed by its target type, so this must run only once for each
            // application.
            application.Resources.Add(navigationPageStyle);
        }
    }
}
