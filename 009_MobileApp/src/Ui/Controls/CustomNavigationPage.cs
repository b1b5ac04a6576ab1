using MobileApp.Ui.Navigation;
using Xamarin.Forms;

namespace MobileApp.Ui.Controls
{
    /// <summary>
    /// Navigation page of the engine: a back press is refused while the current IAnimationPage
    /// cancels it (CancellableBack and not OnPopAllowed), and a popped IAnimationPage is told it is
    /// destroyed. The Android renderer (010 Droid CustomNavigationRenderer) does the same on pops.
    /// </summary>
    public class CustomNavigationPage : NavigationPage
    {
        public CustomNavigationPage(Page root)
            : base(root)
        {
            Popped += (sender, e) => (e.Page as IAnimationPage)?.PageStateChangedDestroyed();
        }

        protected override bool OnBackButtonPressed()
        {
            if (CurrentPage is IAnimationPage animationPage && animationPage.CancellableBack() && !animationPage.OnPopAllowed())
            {
                return true;
            }

            return base.OnBackButtonPressed();
        }
    }
}
