/*
 * Declares the running app's environment, its platform services, restart and logout.
 */
using DrameLix.Session;

namespace DrameLix.App;

public interface IMobileAppGalvelio
{
    Session.Environment Environment { get; }
    IPlatform MobilePlatform { get; }

    void RestartApp(ISession currentSession, bool clearIntentData = true);

    void Logout(string logoutMessage);
}
