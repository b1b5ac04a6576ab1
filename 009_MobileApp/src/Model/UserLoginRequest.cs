/*
 * Carries login and one-time-code fields for a user, with device and app details and account ids.
 */
using System;

namespace MobileApp.Model
{
    public class UserLoginRequest
    {
        public int UserId { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Email { get; set; }
        public string OperatingSystem { get; set; }
        public string SystemVersion { get; set; }
        public string ApplicationVersion { get; set; }
        public string DeviceUUID { get; set; }
        /// <summary>
        /// IsActive is nullable, so an unset value is null rather than false.
        /// </summary>
        public bool? IsActive { get; set; }
        public string OTP { get; set; }
        /// <summary>
        /// The OTP flags are plain bools and stay false unless set.
        /// </summary>
        public bool IsOTPVerified { get; set; }
        public string SendVia { get; set; }
        public bool IsGenerateOTP { get; set; }
        public string SessionId { get; set; }
        public string LoggedInUserName { get; set; }
        public string PhoneNumber { get; set; }
        public bool IsPhoneAdded { get; set; }
        public bool IsEmailAdded { get; set; }
        public string MerchantId { get; set; }
        public bool IsAlternatEmail { get; set; }
        public string Language { get; set; }
        /// <summary>
        /// DevicePIN is an int here while UserDevicePinrequest and the login reply use strings, so
        /// moving a PIN between them needs parsing or formatting.
        /// </summary>
        public int DevicePIN { get; set; }
        public int RoleID { get; set; }
        public bool IsRetail { get; set; }
        public string AppName { get; set; }
        /// <summary>
        /// ParentUserId and IsSubUser are non-nullable, so a request that leaves them unset sends 0
        /// and false.
        /// </summary>
        public int ParentUserId { get; set; }
        public bool IsSubUser { get; set; }
    }
}
