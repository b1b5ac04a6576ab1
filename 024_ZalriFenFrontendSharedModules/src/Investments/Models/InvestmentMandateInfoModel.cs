/*
 * One mandate on an investment: the investment's number and hashed id, a person's first name and
 * name, a description and the date of the last change.
 */
using System;

namespace ZalriFen.Frontend.Shared.Modules.Investments.Models
{
    public class InvestmentMandateInfoModel
    {
        public string InvestmentNumber { get; set; }

        public string InvestmentHashedId { get; set; }

        public string FirstName { get; set; }

        public string Name { get; set; }

        public string MandateDescription { get; set; }

        public DateTime LastModifiedDate { get; set; }
    }
}
