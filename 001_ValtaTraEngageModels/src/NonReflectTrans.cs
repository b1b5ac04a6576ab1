/*
 * Holds one payment transaction record: request and response XML as strings, result and posting
 * flags, gateway references, and insert and update audit details. Every number and date is
 * nullable, so a record can hold any subset of these fields, with null for each one missing.
 */
using System;

namespace ValtaTra.Engage.Models
{
    public class NonReflectTrans
    {
        public long? PayTxnId { get; set; }
        public long? SeqPartyId { get; set; }
        public decimal? Amount { get; set; }
        public string TxnRef { get; set; }
        public string RequestXml { get; set; }
        public string ResponseXml { get; set; }
        public string TxnResult { get; set; }
        public string Posted { get; set; }
        public DateTime? InsertDatetime { get; set; }
        public string InsertUser { get; set; }
        public string InsertProcess { get; set; }
        public DateTime? UpdateDatetime { get; set; }
        public string UpdateUser { get; set; }
        public string UpdateProcess { get; set; }
        public long? SeqRcptId { get; set; }
        public string PaymentProcessGateway { get; set; }
        public string MerchantReferenceNumber { get; set; }
    }
}
