/*
 * Reports an account balance against its active schedule: amount, overdue amount, credit flag, an
 * optional next payment date and amount, flags for other schedules, and the id of the schedule
 * holding an overdue amount.
 */
using System;

namespace CYVETO.Api.PublicInterface.Models
{
    public class BalanceResponse
    {
        public long ActiveScheduleId { get; set; }
        public decimal Amount { get; set; }
        public decimal OverdueAmount { get; set; }
        public bool IsInCredit { get; set; }
        public DateTime? NextPaymentDate { get; set; }
        public decimal NextDueAmount { get; set; }
        public bool IsMetered { get; set; }
        public bool HasOtherSchedules { get; set; }
        public bool HasOverdueAmountOnOtherSchedule { get; set; }
        public long OverdueAmountScheduleId { get; set; }
    }
}
