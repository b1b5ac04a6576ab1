using MobileApp.DependencyService;

namespace MatchReport
{
    /// <summary>
    /// The platform's loading overlay (the Android head's LoadingDialog over AndHUD), on the console screen:
    /// the loader and the success message are printed, Dismiss prints that the overlay is gone.
    /// </summary>
    public class LoadingDialog : ILoadingDialog
    {
        public bool ShowLoader(string message)
        {
            FormsDevice.Screen.Print("[loading] " + message);
            return true;
        }

        public bool ShowSuccessMessage(string message)
        {
            FormsDevice.Screen.Print("[done] " + message);
            return true;
        }

        public void Dismiss() => FormsDevice.Screen.Print("[loading closed]");
    }
}
