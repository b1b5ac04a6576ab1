/*
 * Verification result fields. CreatedDate and AccountLastUpdatedDate are non-nullable DateTime, so
 * a missing value reads as DateTime.MinValue. AccountAddedDate is kept as text.
 */
using System;

namespace MobileApp.Model
{
    public class GetgVerifyDetailsResponse
    {
        public long ItemReferenceId { get; set; }

        public DateTime CreatedDate { get; set; }

        public string VerificationResponse { get; set; }

        public string AccountResponseCode { get; set; }

        public string BankName { get; set; }

        public string AccountAddedDate { get; set; }

        public DateTime AccountLastUpdatedDate { get; set; }

        public string FundsConfirmationResult { get; set; }

        public string CustomerResponseCode { get; set; }

        public string ErrorMessage { get; set; }        
    }
}
