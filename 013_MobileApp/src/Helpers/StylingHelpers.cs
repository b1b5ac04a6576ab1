/*
 * Applies the app's navigation bar background and text colors, read from the application
 * resources, to a NavigationPage.
 */
using System;
using MobileApp.Contracts.Enums;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace MobileApp.Helpers
{
    public class StylingHelpers
    {
        public static void SetupNavigationPageStyles(NavigationPage nav)
        {
            try
            {
                // A null page is skipped. A missing resource key or a value that is not a Color
                // throws, and the catch below swallows it, so the bar keeps its current colors.
                if (nav != null)
                {
                    var backgroundColor = (Color)Application.Current.Resources["PrimaryBkgDark"];
                    var textColor = (Color)Application.Current.Resources["White"];

                    nav.BarBackgroundColor = backgroundColor;
                    nav.BarTextColor = textColor;
                }
            }
            catch (Exception e)
            {
                // if an exception happens it's because there no NavPage so don't do anything
            }
        }

    }
}
