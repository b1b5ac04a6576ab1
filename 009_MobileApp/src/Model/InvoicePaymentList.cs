/*
 * Wraps a list of payment details, which stays null until assigned.
 */
using System.Collections.Generic;

namespace MobileApp.Model
{
    public class InvoicePaymentList
    {
        public List<PaymentDetail> PaymentDetails { get; set; }
    }
}
