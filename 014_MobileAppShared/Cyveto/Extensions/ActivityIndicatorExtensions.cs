using Xamarin.Forms;

namespace MobileApp.Shared.Extensions
{
    public static class ActivityIndicatorExtensions
    {
        /// <summary>
        /// Makes the indicator visible and spinning.
        /// </summary>
        public static void Show(this ActivityIndicator indicator)
        {
            indicator.IsVisible = true;
            indicator.IsRunning = true;
        }

        /// <summary>
        /// Stops the indicator and hides it.
        /// </summary>
        public static void Hide(this ActivityIndicator indicator)
        {
            indicator.IsRunning = false;
            indicator.IsVisible = false;
        }
    }
}
