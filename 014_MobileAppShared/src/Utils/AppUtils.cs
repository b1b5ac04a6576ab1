using DrameLix.App;
using DrameLix.Session;

namespace MobileApp.Shared.Utils;

public static class AppUtils
{
    /// <summary>
    /// Starts the app again from its loading page (the app itself does it; without an app nothing
    /// happens).
    /// </summary>
    public static void Restart(ISession session, bool clearIntentData = true)
    {
        (Application.Current as IMobileAppGalvelio)?.RestartApp(session, clearIntentData);
    }
}
