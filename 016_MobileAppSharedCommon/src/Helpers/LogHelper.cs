/*
 * Exposes the ILogger implementation registered with Xamarin's DependencyService, resolved once
 * when the class first initializes.
 */
using MobileApp.Shared.Common.Logger;
using Xamarin.Forms;

namespace MobileApp.Shared.Common.Helpers
{
    public class LogHelper
    {
        public static ILogger Logger { get { return logger; } }

        private static ILogger logger = DependencyService.Get<ILogger>();
    }
}
