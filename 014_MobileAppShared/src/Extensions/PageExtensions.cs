/*
 * Alert shortcuts with fixed text for a Page, plus ParentPage, which follows Parent links up the
 * tree until it reaches a Page.
 */
using Xamarin.Forms;

namespace MobileApp.Shared.Extensions
{
    public static class PageExtensions
    {
        public static void DisplayNotImplemented(this Page instance, string title)
        {
            // The Task from DisplayAlert is not awaited, so this returns before the user dismisses
            // the alert.
            instance.DisplayAlert(title, "Coming soon!", "OK");
        }

        public static void DisplayNoConnectivity(this Page instance)
        {
            instance.DisplayAlert("No internet", "Ooops, no internet connectivity", "OK");
        }

        public static Page ParentPage(this Element instance)
        {
            if(instance.Parent is Page)
            {
                return instance.Parent as Page;
            }
            else
            {
                // If no ancestor is a Page, the walk reaches a null Parent and throws a
                // NullReferenceException.
                return instance.Parent.ParentPage();
            }
        }
    }
}
