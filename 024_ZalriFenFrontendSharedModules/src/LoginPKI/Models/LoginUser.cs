/*
 * A full ILoginUser for a stored login profile: identity and names, last login, profile picture
 * data, status, and challenge and key strings. Unlike InvalidRegistration and NewRegistration,
 * CanAuthenticate and both Enable flags here have setters.
 */
using System;
using QuaroNo.Models;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Communication.Models;

namespace ZalriFen.Frontend.Shared.Modules.LoginPKI.Models
{
    public class LoginUser : ModelBase, ILoginUser
    {
        public string Id { get; set; }
        public string PanNr { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// String concatenation treats null as empty. So FirstName "A" with LastName null gives "A
        /// ", trimmed to "A", and two nulls give an empty string.
        /// </summary>
        public string Name => (FirstName + " " + LastName).Trim();
        public DateTime LastLogin { get; set; }
        public bool Preselect { get; set; }
        public byte[] ProfilePicture { get; set; }
        public bool HasProfilePicture { get; set; }
        public string ProfilePictureFileName { get; set; }
        public int AantalVerkeerdeHandtekeningen { get; set; }
        public bool CanAuthenticate { get; set; }
        public LoginUserStatus Status { get; set; }
        public bool EnableFingerprintAuthentication { get; set; }
        public bool EnablePinAuthentication { get; set; }
        public string Challenge { get; set; }
        public string EncryptedPrivateKey { get; set; }
        public string InstallationFileName { get; set; }
        public bool IsOudePubliekeSleutel { get; set; }
        [Obsolete("Use property Announcement")]
        public MessageModel Message { get; set; }
        public bool ShowMessage { get; set; }
        public bool ShowKaartNummerOnLoginPage { get; set; }
        public AnnouncementModel Announcement { get; set; }
    }
}
