/*
 * Wraps one Payment for list display. The amount is kept as a decimal and formatted on each read
 * through AmountForDisplay, and the row is bold when the payment date is today.
 */
using System;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.ViewModels;
using CYVETO.Api.PublicInterface.Models;
using Xamarin.Forms;

namespace MobileApp.Shared.Models
{
    public class PaymentHistoryItemModel : BaseViewModel
    {
        DateTime dateTime;

        public PaymentHistoryItemModel(Payment instance)
        {
            dateTime = instance.Date;
            Date = instance.Date.ToDisplayDate();
            Amount = instance.Amount;
        }

        public string Date { get; set; }
        public decimal Amount { get; set; }
        public string AmountForDisplay { get { return Amount.ToDisplayCurrency(); } }
        /// <summary>
        /// Compares only the date part, so a payment at any time today qualifies.
        /// </summary>
        public FontAttributes FontAttributes { get { return dateTime.Date.Equals(DateTime.Today) ? FontAttributes.Bold : FontAttributes.None; } }
    }
}
