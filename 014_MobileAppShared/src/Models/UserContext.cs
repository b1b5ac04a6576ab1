/*
 * Holds application-wide user state: one shared instance keeps the authenticated flag, an optional
 * customer reference and the customer details, which sit in a static field. SetCustomerDetails is
 * the only way to change the details. It picks the active schedule, tidies addresses, updates
 * IsAuthenticated and then posts CustomerDetailsFetched on the main thread, so subscribers hear
 * AuthenticationChanged first.
 */
using System;
using System.Linq;
using MobileApp.Shared.Common;
using MobileApp.Shared.Constants;
using CYVETO.Api.PublicInterface.Models;
using Xamarin.Forms;

namespace MobileApp.Shared.Models
{
    public class UserContext
    {
        bool isAuthenticated = false;
        static CustomerDetails customerDetails;

        // === Static Members

        static readonly UserContext userContext = new UserContext();

        public static UserContext Current
        {
            get { return userContext; }
        }

        string customerReference;
        /// <summary>
        /// Falls back to the details' ReferenceNumber only while no reference is assigned; setting
        /// null brings the fallback back.
        /// </summary>
        public string CustomerReference
        {
            get
            {
                if(customerReference == null && Current.CustomerDetails != null)
                {
                    return Current.CustomerDetails.ReferenceNumber;
                }
                return customerReference;
            }
            set
            {
                customerReference = value;
            }
        }

        // Used to authenticate customer throughout the application.
        public Boolean IsAuthenticated
        {
            get
            {
                return isAuthenticated;
            }
            // Sends AuthenticationChanged on every assignment, even when the value is unchanged.
            set
            {
                isAuthenticated = value;
                MessagingCenter.Send<UserContext>(this, MessagingCenterConstants.AuthenticationChanged);
            }
        }

        public Boolean HasMultipleSchedules
        {
            get
            {
                // False when details or schedules are missing, because a lifted comparison with
                // null is false; true for two or more schedules.
                return Current.CustomerDetails?.Schedules?.Count > 1;
            }
        }

        public Int64 ActiveScheduleId
        {
            get
            {
                // 0 when no details are loaded.
                return Current.CustomerDetails?.ScheduleId ?? 0;
            }
        }

        public void SetCustomerDetails(CustomerDetails details, Int64 activeScheduleId)
        {
            customerDetails = details;

            // Only setting the schedule ID if the details are not null, as account delete from within the app sets details to null and ScheduleId to read-only
            if (details != null)
            {
                // A positive id selects that schedule; 0 or a negative id uses the id of
                // ActiveSchedule from the details.
                if (activeScheduleId > 0)
                {
                    Current.CustomerDetails.ScheduleId = activeScheduleId;
                }
                else
                {
                    Current.CustomerDetails.ScheduleId = Current.CustomerDetails.ActiveSchedule.Id;
                }
                // IMPORTANT: must set any properties that make use of ActiveSchedule before this call
                TidyCustomerDetails();
            }

            // Null details mean signed out. This sends AuthenticationChanged synchronously, before
            // the details message, which is queued for the main thread.
            Current.IsAuthenticated = details != null;
            Device.BeginInvokeOnMainThread(NotifyCustomerDetailsChanged);
        }

        private void TidyCustomerDetails()
        {
            // Both addresses are edited in place on the shared details object. A schedule with no
            // properties gives a null address, which TidyAddress skips.
            TidyAddress(Current.CustomerDetails.ActiveSchedule.BillingAddress);   // Billing address
            TidyAddress(Current.CustomerDetails.ActiveSchedule.Properties.FirstOrDefault()?.Address);   // Property address
        }

        // Normalise the spacing after commas and swap '@' for commas
        private void TidyAddress(Address address)
        {
            // Only Line1 changes. "Flat 2,  Main Rd" becomes "Flat 2, Main Rd" by collapsing
            // spaces, spacing after the comma and collapsing again. "A@B" becomes "A,B" with no
            // space, because @ is swapped after the comma step.
            if (address != null && address.Line1 != null)
            {
                if (address.Line1.Contains(","))
                {
                    address.Line1 = address.Line1.Replace("  ", " ").Replace(",", ", ").Replace("  ", " ");
                }
                if (address.Line1.Contains("@"))
                {
                    address.Line1 = address.Line1.Replace("@", ",");
                }
            }
        }

        private void NotifyCustomerDetailsChanged()
        {
            MessagingCenter.Send<UserContext>(this, MessagingCenterConstants.CustomerDetailsFetched);
        }

        public CustomerDetails CustomerDetails
        {
            get
            {
                return customerDetails;
            }
        }

        public string CompanyName { get => Settings.CompanyName; }
    }
}
