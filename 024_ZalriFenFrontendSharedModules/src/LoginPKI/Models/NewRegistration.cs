/*
 * An ILoginUser variant with all three capability properties fixed to false. Unlike in
 * InvalidRegistration, its Message is not marked obsolete.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Communication.Models;

namespace ZalriFen.Frontend.Shared.Modules.LoginPKI.Models
{
    public class NewRegistration : ILoginUser
    {
        public bool CanAuthenticate => false;
        public bool EnablePinAuthentication => false;
        public bool EnableFingerprintAuthentication => false;

        public MessageModel Message { get; set; }
        public AnnouncementModel Announcement { get; set; }
    }
}
