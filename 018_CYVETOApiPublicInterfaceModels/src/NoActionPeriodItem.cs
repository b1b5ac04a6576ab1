/*
 * A date range from StartDate to EndDate, paired with a payment day number.
 */
using System;
namespace CYVETO.Api.PublicInterface.Models
{
    public class NoActionPeriodItem
    {
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int PaymentDay { get; set; }
    }
}
