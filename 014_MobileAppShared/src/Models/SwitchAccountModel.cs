/*
 * Presents one customer schedule as a selectable account, deriving its label, address, balance and
 * active state from the Schedule on every read. IsActive compares against
 * UserContext.Current.ActiveScheduleId, so bold font and enabled state follow whichever schedule
 * is active there.
 */
using System;
using MobileApp.Shared.Extensions;
using CYVETO.Api.PublicInterface.Models;
using Xamarin.Forms;

namespace MobileApp.Shared.Models
{
    public class SwitchAccountModel : BindableObject
    {
        public SwitchAccountModel(string customerReference, Schedule schedule)
        {
            CustomerReference = customerReference;
            Schedule = schedule;
        }

        public SwitchAccountModel()
        {
        }

        public long Id
        {
            get
            {
                return Schedule.Id;
            }
        }

        public virtual string AccountDisplay
        {
            get
            {
                // Id 3 gives "Account 03"; ids of three or more digits are shown in full.
                return $"Account {Schedule.Id:00}";
            }
        }

        public FontAttributes FontAttributes { get { return IsActive ? FontAttributes.Bold : FontAttributes.None; } }

        public bool IsActive
        {
            get
            {
                return UserContext.Current.ActiveScheduleId == Schedule.Id;
            }
        }

        public bool IsEnabled
        {
            get
            {
                return !IsActive;
            }
        }

        public bool IsInCredit
        {
            get
            {
                // A negative amount due counts as credit, so -12.50 gives true; with no schedule
                // the lifted comparison gives false.
                return Schedule?.TotalAmountDue < 0;
            }
        }

        public virtual string Address
        {
            get
            {
                // With no schedule both parts are null and the result is just ", ".
                return Schedule?.AddressLine1().Trim() + ", " + Schedule?.AddressPostcode().Trim();
            }
        }

        public string CustomerReferenceFull
        {
            get
            {
                // Reference ABC with schedule 7 gives "ABC/07"; with no schedule the result is
                // "ABC/".
                return string.Concat(CustomerReference, "/", Schedule?.Id.ToString("00"));
            }
        }

        public string DisplayBalance
        {
            get
            {
                return (Schedule?.TotalAmountDue ?? 0).ToDisplayCurrency() ?? "";
            }
        }

        string CustomerReference { get; set; }
        Schedule Schedule { get; set; }
        public Action CommandAction { get; set; }
        public Colours Colours { get { return Settings.Colours; } }

    }
}
