/*
 * Describes a register to create or update, tying it to a device, merchant and terminal, with
 * flags for what employees may do at it.
 */
using System;

namespace MobileApp.Model.CashTrackingModel
{
    public class AddRegisterRequest
    {
        public int RegisterId { get; set; }
        public string RegisterName { get; set; }
        public string DeviceName { get; set; }
        public string AssignTo { get; set; }
        public string MerchantId { get; set; }
        public string MacAddress { get; set; }
        public double? TotalCash { get; set; }
        public int? CreatedBy { get; set; }
        /// <summary>
        /// Dates here are DateTime? values, unlike the string dates of the cash-count types, so a
        /// missing date is null rather than a string.
        /// </summary>
        public DateTime? CreatedDate { get; set; }
        public int? ModifiedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public int? UserId { get; set; }
        public int? ParentUserId { get; set; }
        public int? RoleId { get; set; }
        public string RoleName { get; set; }
        public bool? IsActive { get; set; }
        public bool? IsDeleted { get; set; }
        public string LoggedInUserName { get; set; }
        public string TerminalId { get; set; }
        /// <summary>
        /// These two flags are non-nullable and default to false, so a request that never sets them
        /// sends false for both.
        /// </summary>
        public bool isEmployeeAllowedToCashDrawer { get; set; }
        public bool isEmployeeAllowedToCashInOut { get; set; }
    }
}
