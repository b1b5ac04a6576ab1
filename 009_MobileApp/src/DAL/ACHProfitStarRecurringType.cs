/*
 * Holds one recurring ACH payment schedule for a user: payer and bank details, the amount, run
 * dates, the outcome of the last attempt, and unsubscribe verification fields.
 */
namespace MobileApp.DAL
{
    using System;

    public class ACHProfitStarRecurringType
    {
        public int ID { get; set; }
        public int UserId { get; set; }

        public string TranRefId { get; set; }
        public string TransactionNumber { get; set; }
        public string RecurringType { get; set; }
        public Nullable<System.DateTime> StartDate { get; set; }
        /// <summary>
        /// NextRunDate and RemainderDate are non-nullable, so an object created without them holds
        /// DateTime.MinValue, while StartDate and ActualDate stay null.
        /// </summary>
        public System.DateTime NextRunDate { get; set; }
        public Nullable<decimal> TotalAmount { get; set; }
        public string RoutingNumber { get; set; }
        public string AccountNumber { get; set; }
        public string EmailId { get; set; }
        public string PhoneNo { get; set; }
        public System.DateTime RemainderDate { get; set; }
        public bool IsActive { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string BusinessName { get; set; }
        public string CustomerNumber { get; set; }
        public bool IsCompany { get; set; }
        /// <summary>
        /// Nullable, so an attempt not yet made can keep null, distinct from a recorded false.
        /// </summary>
        public Nullable<bool> Success { get; set; }
        public string ResponseCode { get; set; }
        public Nullable<System.DateTime> ActualDate { get; set; }
        public string ResponseMessage { get; set; }
        public string UnsubOTP { get; set; }
        public string IndustryType { get; set; }
        public bool UnSubIsVerified { get; set; }
        public string UserName { get; set; }

        public virtual User User { get; set; }
    }
}
