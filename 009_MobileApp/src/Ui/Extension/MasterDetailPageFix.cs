/*
 * A FlyoutPage with one extra bindable flag, IsGestureEnabledIntern, which is false by default.
 * ContentPageExtended reads and writes this flag to record the menu gesture state and switch it
 * off when pages are pushed.
 */
using Xamarin.Forms;

namespace MobileApp.Ui.Extension
{
    public class MasterDetailPageFix : FlyoutPage
    {
        public static readonly BindableProperty IsGestureEnabledInternProperty =
             BindableProperty.Create("IsGestureEnabledIntern", typeof(bool), typeof(MasterDetailPageFix), false);

        public bool IsGestureEnabledIntern
        {
            get { return (bool)GetValue(IsGestureEnabledInternProperty); }
            set { SetValue(IsGestureEnabledInternProperty, value); }
        }
    }
}
