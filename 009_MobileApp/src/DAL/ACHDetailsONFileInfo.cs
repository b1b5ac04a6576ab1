/*
 * Holds one stored ACH bank-account record for a user: payer contact details, routing and account
 * numbers, and audit fields. It only carries values and runs no logic.
 */
namespace MobileApp.DAL
{
    using System;

    public class ACHDetailsONFileInfo
    {
        public int ACHDOFId { get; set; }
        public int UserId { get; set; }
        public string MerchantId { get; set; }
        public string TerminalId { get; set; }

        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmailId { get; set; }
        public string MobileNumber { get; set; }
        public string Address { get; set; }
        public string State { get; set; }
        public string City { get; set; }
        public string PostalCode { get; set; }
        public string ACHType { get; set; }
        public string RoutingNumber { get; set; }
        public string AccountNumber { get; set; }
        /// <summary>
        /// Nullable, so an unset active state stays null and is kept apart from an explicit false.
        /// The non-nullable flags below, such as IsDefault and IsDeleted, start as false instead.
        /// </summary>
        public bool? IsActive { get; set; }
        public int? CreatedBY { get; set; }
        public DateTime? CreatedDate { get; set; }
        public int? ModifiedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public string CompanyName { get; set; }
        public bool IsBusinessPayment { get; set; }
        public int? CustomerID { get; set; }
        public bool IsDefault { get; set; }
        public string OperationType { get; set; }
        public bool IsDeleted { get; set; }
    }
}
