using System;
using CYVETO.Api.PublicInterface.Models.Enums;

namespace CYVETO.Api.PublicInterface.Models
{
    /// <summary>
    /// One payment received. Card fields stay null for payments not made by card online.
    /// </summary>
    public class Payment
    {
        public decimal Amount { get; set; }
        public DateTime Date { get; set; }
        public PaymentType Type { get; set; }
        /// <summary>
        /// Anonymized card number for cards used online
        /// </summary>
        public string CardNumber { get; set; }

        /// <summary>
        /// Card type for cards used online
        /// </summary>
        public string CardType { get; set; }
    }

}
