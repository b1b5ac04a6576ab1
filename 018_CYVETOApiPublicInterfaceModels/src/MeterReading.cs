/*
 * One meter reading: value, optional date, a type string and consumption.
 */
using System;

namespace CYVETO.Api.PublicInterface.Models
{
    public class MeterReading
    {
        public int Reading { get; set; }
        public DateTime? Date { get; set; }
        public string Type { get; set; }
        public int Consumption { get; set; }

        public bool IsEstimate
        {
            get
            {
                // Uppercases Type, so "System Estimated" also counts as an estimate. A null Type
                // throws.
                return (Type.ToUpper() == "MANUAL ESTIMATED") || Type.ToUpper() == ("SYSTEM ESTIMATED");
            }
        }
    }
}
