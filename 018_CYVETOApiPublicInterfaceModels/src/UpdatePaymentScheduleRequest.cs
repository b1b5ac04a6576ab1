/*
 * Payment schedule change: frequency, plan code, schedule id, payment day, and account, contract
 * and bank ids. Every field carries the Required attribute.
 */
using System.ComponentModel.DataAnnotations;
using CYVETO.Api.PublicInterface.Models.Enums;

namespace CYVETO.Api.PublicInterface.Models
{
    public class UpdatePaymentScheduleRequest
    {
        [Required]
        public Frequency PaymentFrequency { get; set; }

        [Required]
        public string PlanCode { get; set; }

        [Required]
        public string ScheduleId { get; set; }

        [Required]
        public int Day { get; set; }

        [Required]
        public string AccountId { get; set; }

        [Required]
        public string ContractId { get; set; }

        [Required]
        public string BankId { get; set; }
    }
}
