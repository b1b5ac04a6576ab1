/*
 * Snapshot of a billing schedule: balances, payments, instalments, properties with meters and
 * recovery details, plus computed views over them. The constructor starts the four lists empty so
 * the computed properties can count and query them on a new instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using CYVETO.Api.PublicInterface.Models.Enums;

namespace CYVETO.Api.PublicInterface.Models
{
    public class Schedule
    {
        public Schedule()
        {
            Properties = new List<Property>();
            Payments = new List<Payment>();
            Instalments = new List<Instalment>();
            RecoveryDetails = new List<RecoveryDetail>();
        }

        /// <summary>
        /// JsonIgnore keeps this flag out of serialized output.
        /// </summary>
        [JsonIgnore]
        public bool BillHistoryFetched { get; set; }

        public string ContractId { get; set; }

        public long Id { get; set; }

        public bool IsDomestic { get; set; }

        public bool IsMeasured { get; set; }

        public bool IsDirectDebit { get; set; }

        public bool Collections { get; set; }

        public Address BillingAddress { get; set; }

        public decimal TotalAmountDue { get; set; }

        public decimal OverdueAmount { get; set; }

        public DateTime? NextPayment { get; set; }

        public decimal NextDueAmount { get; set; }

        public List<Property> Properties { get; set; }

        public PaymentPlan PaymentPlan { get; set; }

        public List<Payment> Payments { get; set; }

        public List<Instalment> Instalments { get; set; }

        public bool Debt { get; set; }

        public CustomerBankDetails BankDetails { get; set; }

        public List<RecoveryDetail> RecoveryDetails { get; set; }

        public IEnumerable<BillDetails> BillingHistory { get; set; }

        public DateTime? AsOfDate { get; set; }

        /// <summary>
        /// A negative total due means the schedule is in credit, so -12.50 is in credit and 0 is
        /// not.
        /// </summary>
        public bool IsInCredit => this.TotalAmountDue < 0;

        /// <summary>
        /// Two or more instalments mark a budget schedule, while one or none does not.
        /// </summary>
        public bool IsBudget => this.Instalments.Count > 1;

        public bool IsInNoActionPeriod { get; set; }

        public decimal OverDueAmountIncludingToday
        {
            get
            {
                // Sums DueAmount over instalments whose due date is on or before today's local
                // date, comparing dates only. It returns 0 when none are due.
                return this.Instalments.Where(x => x.Due.Date <= DateTime.Now.Date).Sum(x => x.DueAmount);
            }
        }

        /// <summary>
        /// Looks only at the first property's meters, and is false when there are no properties.
        /// </summary>
        public bool IsMetered => this.Properties.Any() && this.Properties.First().Meters.Any();

        /// <summary>
        /// Adds up meters across all properties, skipping null meter lists. Two properties with one
        /// meter each give 2, which makes this true.
        /// </summary>
        public bool HasMultipleMeters => this.Properties.Any() &&
                                         this.Properties.Where(property => property.Meters != null)
                                             .Sum(property => property.Meters.Count) > 1;
    };
}
