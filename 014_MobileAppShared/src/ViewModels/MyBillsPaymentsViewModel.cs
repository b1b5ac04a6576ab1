/*
 * Supplies bills-and-payments text for one customer's active schedule. The constructor passes the
 * reference number and active schedule to SwitchAccountModel and keeps the CustomerDetails for the
 * properties, which read it on each access. NextPaymentText and NextPaymentDate are meant to be
 * shown together, with the text ending in "on" or "by" just before the date.
 * RefreshNextPaymentInfo re-notifies both.
 */
using System;
using System.Linq;

using MobileApp.Shared.Constants;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Helpers;
using MobileApp.Shared.Models;
using MobileApp.Shared.Views;

using CYVETO.Api.PublicInterface.Models;

namespace MobileApp.Shared.ViewModels
{
    public class MyBillsPaymentsViewModel : SwitchAccountModel
    {
        CustomerDetails details;

        /// <summary>
        /// details must be non-null, since its members are read before the constructor body runs.
        /// </summary>
        public MyBillsPaymentsViewModel(CustomerDetails details)
            : base(details.ReferenceNumber, details.ActiveSchedule)
        {
            this.details = details;
        }

        public bool IsDD => details.ActiveSchedule.IsDirectDebit;

        public override string AccountDisplay => details.DisplayName;
        public bool HasNextPaymentDate => details.ActiveSchedule.NextPayment != null;

        public void RefreshNextPaymentInfo()
        {
            OnPropertyChanged(nameof(NextPaymentDate));
            OnPropertyChanged(nameof(NextPaymentText));
        }

        public string NextPaymentText
        {
            get
            {
                // Arrears take precedence over the payment method: an overdue amount above 0 gives
                // the arrears sentence even for Direct Debit.
                if (details.ActiveSchedule.OverdueAmount > 0)
                {
                    return $"Your account is currently in arrears by {details.ActiveSchedule.OverdueAmount.ToDisplayCurrency()} and your most recent payment was on";
                }

                if (details.ActiveSchedule.IsDirectDebit)
                {
                    // The amount is left out of the sentence when the next due amount is exactly
                    // 0.
                    if (details.ActiveSchedule.NextDueAmount != 0)
                    {
                        return $"Your next Direct Debit of {details.ActiveSchedule.NextDueAmount.ToDisplayCurrency()} will leave your account by";
                    }
                    else
                    {
                        return $"Your next Direct Debit will leave your account by";
                    }
                }

                else
                {
                    if (details.ActiveSchedule.NextDueAmount != 0)
                    {
                        return $"Please pay {details.ActiveSchedule.NextDueAmount.ToDisplayCurrency()} by";
                    }

                    else
                    {
                        return "Please pay by";
                    }
                }
            }
        }

        /// <summary>
        /// Reads the current user context rather than the stored details, so it follows whichever
        /// customer is currently loaded.
        /// </summary>
        public override string Address => UserContext.Current.CustomerDetails?.ActiveSchedule.GetAddress().ToDisplayAddress();

        public string NextPaymentDate
        {
            get
            {
                if (details.ActiveSchedule.OverdueAmount > 0)
                {
                    // In arrears, the date shown is the most recent payment, found by sorting on
                    // Date. With no payments, or no formatted date, the text is "no payments yet".
                    DateTime? date = !details.ActiveSchedule.Payments.Any() ? null : details.ActiveSchedule.Payments.OrderByDescending(x => x.Date).First().Date;
                    return (date.HasValue ? StringExtensions.ToDisplayDate(date.Value, false) : null) ?? "no payments yet";
                }
                // Otherwise null when no next payment is scheduled.
                return details.ActiveSchedule.NextPayment.HasValue ? StringExtensions.ToDisplayDate(details.ActiveSchedule.NextPayment, true) : null;
            }
        }
    }
}
