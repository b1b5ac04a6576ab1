/*
 * Holds one ACH transaction report row for a user: store and location keys, payer and account
 * data, transaction and settlement statuses, amounts, and the event type and time tied to the row.
 */
namespace MobileApp.DAL
{
    using System;

    public class ACHProfitStarReport
    {
        public int ID { get; set; }
        /// <summary>
        /// A plain int, so unlike the UserId on ACHProfitStarDetails it cannot be null and reads 0
        /// when unset. This class has no User property linking back to the owner.
        /// </summary>
        public int UserId { get; set; }
        public Nullable<long> StoreId { get; set; }
        public string storeKey { get; set; }
        public Nullable<int> EntityId { get; set; }
        /// <summary>
        /// Location identifiers are held as one string here, unlike the single long LocationId on
        /// ACHProfitStarDetails. Nothing in this class splits or parses it.
        /// </summary>
        public string locationIds { get; set; }
        public string AccountNumber { get; set; }
        public string AuditUserName { get; set; }
        public string AuthResponse { get; set; }
        public string CheckNumber { get; set; }
        public string CustField1 { get; set; }
        public string CustField2 { get; set; }
        public string CustField3 { get; set; }
        public string CustomerNumber { get; set; }
        public string Field1 { get; set; }
        public string Field2 { get; set; }
        public string Field3 { get; set; }
        public string LocationName { get; set; }
        public string NameOnAccount { get; set; }
        public string OperationType { get; set; }
        public Nullable<long> OwnerAppReferenceId { get; set; }
        public string OwnerApplication { get; set; }
        public string PaymentOrigin { get; set; }
        public string PaymentType { get; set; }
        public string ReceivingApplication { get; set; }
        public string ReferenceNumber { get; set; }
        public string SettlementStatus { get; set; }
        public string ThirdPartyReferenceNumber { get; set; }
        public Nullable<decimal> TotalAmount { get; set; }
        public Nullable<System.DateTime> TransactionDateTime { get; set; }
        public string TransactionNumber { get; set; }
        public string TransactionStatus { get; set; }
        public Nullable<System.DateTime> EventDateTime { get; set; }
        public string EventType { get; set; }
    }
}
