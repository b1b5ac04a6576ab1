/*
 * Dependency service that applies a light or night style to the current activity, chosen by an
 * integer code.
 */
using Xamarin.Forms;
using MobileApp.Droid;
using Android.Content.Res;

[assembly: Dependency(typeof(ChangeTheme))]
namespace MobileApp.Droid
{
    public class ChangeTheme : IChangeTheme
    {
        public void changeTheme(int theme)
        {
            var context = Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity;
            // 2 selects AppTheme_Night; 1 and every other value fall back to AppTheme.
            switch (theme)
            {
                case 1:
                    context.SetTheme(Resource.Style.AppTheme);
                    break;
                case 2:
                    context.SetTheme(Resource.Style.AppTheme_Night);
                    break;
                default:
                    context.SetTheme(Resource.Style.AppTheme);
                    break;
            }
        }

    }
}
