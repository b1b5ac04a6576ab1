namespace MobileApp.DependencyService
{
    /// <summary>
    /// A platform loading overlay, resolved through Xamarin.Forms' DependencyService. The show
    /// methods return false when the platform cannot show it.
    /// </summary>
    public interface ILoadingDialog
    {
        bool ShowLoader(string message);
        bool ShowSuccessMessage(string message);
        void Dismiss();
    }
}
