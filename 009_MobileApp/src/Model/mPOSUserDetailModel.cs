/*
 * Models a mobile user record request and a response that wraps one MobileUserDetailsResponse with
 * status text. The request carries identity, contact, device and role fields, the caller's user
 * name and app name, and credentials as plain strings.
 */
using System;
using System.Web;

namespace MobileApp.Model
{
    public class MobileUserDetailRequest
    {
        public int UserId { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmailId { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        public string Parent_MerchantId { get; set; }
        public bool IsActive { get; set; }
        public string PhoneNumber { get; set; }
        public string DeviceUUID { get; set; }
        public string MerchantId { get; set; }
        public string LoggedInUserName { get; set; }
        public string UserName { get; set; }
        /// <summary>
        /// CompanyId, EmployeeId and RoleID are nullable, so unset values read null, while UserId
        /// and ParentUserId read 0.
        /// </summary>
        public int? CompanyId { get; set; }
        public int? EmployeeId { get; set; }
        public int? RoleID { get; set; }
        public string DevicePIN { get; set; }
        public string AppName { get; set; }

/// <summary>
/// ID is a Guid and reads Guid.Empty until assigned.
/// </summary>
public Guid ID { get; set; }
        public int ParentUserId { get; set; }

        public string FingerPrint { get; set; }
    }
    public class MobileUserDetailResponse
    {
        /// <summary>
        /// Null assigned to Status, StatusCode or Message is kept as an empty string.
        /// </summary>
        public string Status { get { return _Status; } set { if (value == null) { _Status = string.Empty; } else { _Status = value; } } }
        public string StatusCode { get { return _StatusCode; } set { if (value == null) { _StatusCode = string.Empty; } else { _StatusCode = value; } } }
        public string Message { get { return _Message; } set { if (value == null) { _Message = string.Empty; } else { _Message = value; } } }
        public MobileUserDetailsResponse ResponseData { get; set; }

        private string _Status = string.Empty;
        private string _StatusCode = string.Empty;
        private string _Message = string.Empty;
    }
}
