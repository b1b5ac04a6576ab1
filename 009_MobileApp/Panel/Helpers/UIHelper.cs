using Acr.UserDialogs;

namespace MobileApp.Helpers
{
    /// <summary>
    /// Shows the platform's loading overlay while data loads. An overlay, not a pushed page: the page below stays
    /// on screen, so it gets no Disappearing/Appearing (the request details page reloads on each Appearing).
    /// </summary>
    public static class UIHelper
    {
        public static void ShowLoader()
        {
            UserDialogs.Instance.ShowLoading();
        }

        public static void HideLoader()
        {
            UserDialogs.Instance.HideLoading();
        }
    }
}
