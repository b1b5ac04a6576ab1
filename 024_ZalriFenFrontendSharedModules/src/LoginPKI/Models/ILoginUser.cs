using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Communication.Models;

namespace ZalriFen.Frontend.Shared.Modules.LoginPKI.Models
{
    /// <summary>
    /// Login state as seen by the front end: which ways of signing in are open and what to show.
    /// </summary>
    public interface ILoginUser
    {
        /// <summary>
        /// true als de gebruiker moet kunnen aanmelden
        /// </summary>
        bool CanAuthenticate { get; }
        /// <summary>
        /// true als de gebruiker een pincode moet kunnen in geven
        /// </summary>
        bool EnablePinAuthentication { get; }
        /// <summary>
        /// true als de context vingerafdruk toelaat en het gebruiker systeem vingerafdruk geactiveerd heeft
        /// </summary>
        bool EnableFingerprintAuthentication { get; }
        /// <summary>
        /// Bericht om te tonen
        /// </summary>
        [System.Obsolete("Use property Announcement")]
        MessageModel Message { get; }
        /// <summary>
        /// Mededeling om te tonen
        /// </summary>
        AnnouncementModel Announcement { get; }
    }
}
