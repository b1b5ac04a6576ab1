/*
 * An ILoginUser variant whose three capability properties are fixed to false and have no setter.
 * It otherwise holds two texts and an obsolete Message kept alongside Announcement.
 */
using System;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Communication.Models;

namespace ZalriFen.Frontend.Shared.Modules.LoginPKI.Models
{
    public class InvalidRegistration : ILoginUser
    {
        public bool CanAuthenticate => false;
        public bool EnablePinAuthentication => false;
        public bool EnableFingerprintAuthentication => false;
        public string Text { get; set; }
        public string TextOpnieuwRegister { get; set; }
        [Obsolete("Use property Announcement")]
        public MessageModel Message { get; set; }
        public AnnouncementModel Announcement { get; set; }
    }
}
