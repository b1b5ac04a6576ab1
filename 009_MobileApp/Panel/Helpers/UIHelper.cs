using MobileApp.View;
using System.Linq;
using Xamarin.Forms;

namespace MobileApp.Helpers
{
    /// <summary>
    /// Shows the loading page (LoadingIndicatorView) over the current page while data loads. Called on
    /// the main thread.
    /// </summary>
    public static class UIHelper
    {
        private static Page _loader;

        public static void ShowLoader()
        {
            // One loader at a time: a second call while it shows does nothing.
            if (_loader != null)
                return;
            _loader = new LoadingIndicatorView();
            Application.Current.MainPage.Navigation.PushModalAsync(_loader, false);
        }

        public static void HideLoader()
        {
            if (_loader == null)
                return;
            // The main page may have been replaced meanwhile (after a login), taking the loader with it.
            var navigation = Application.Current.MainPage.Navigation;
            if (navigation.ModalStack.LastOrDefault() == _loader)
                navigation.PopModalAsync(false);
            _loader = null;
        }
    }
}
