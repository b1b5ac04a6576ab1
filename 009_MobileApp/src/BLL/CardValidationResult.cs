/*
 * Holds a card validation reply; IsSuccess is true only when TransactionStatus equals "Approved",
 * ignoring case.
 */
using System;

namespace MobileApp.BLL
{
    public class CardValidationResult
    {
        public string Result { get; set; }
        public string TransactionStatus { get; set; }
        /// <summary>
        /// Throws NullReferenceException when TransactionStatus is null.
        /// </summary>
        public bool IsSuccess => TransactionStatus.Equals("Approved", StringComparison.OrdinalIgnoreCase);
    }
}
