/*
 * A multi-page container of ContentPages whose constructor sets the status bar background to the
 * style's hex colour. CreateDefault returns an empty ContentPage for each item.
 */
using Xamarin.Forms;
using MobileApp.Ui.Helper;
using MobileApp.Common.ApiContainer;

namespace Xamarin.Forms
{
    public class AdsPage : MultiPage<ContentPage>
    {
        public AdsPage(DesignStylePage designStyle)
        {
            MobileApp.Ui.Helper.UiHelper.ChangeStatusBarBackgroundColor(DesignStyleHelper.ConvertFromHex(designStyle.Bar.StatusBarColor));
        }

        protected override ContentPage CreateDefault(object item)
        {
            return new ContentPage();
        }
    }
}
