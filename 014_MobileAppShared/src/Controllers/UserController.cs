/*
 * Wraps account API endpoints as static async calls: each method gets a client from
 * CommonHelper.GetApiClient, builds a relative path with query values, and returns the
 * deserialized reply. Identifiers come from arguments, from SessionContext.Current.ApiAccessToken,
 * or from UserContext.Current.CustomerDetails and its active schedule, which must be filled in
 * before the calls that read them. Most save methods turn exceptions into false, and several write
 * the new value back into UserContext.Current.CustomerDetails on success so screens see it without
 * a refetch. The only state held here is the time of the last customer-details fetch.
 */
using MobileApp.Shared.Helpers;
using MobileApp.Shared.Models;
using CYVETO.Api.ApiClient;
using CYVETO.Api.PublicInterface.Models;
using CYVETO.Api.PublicInterface.Models.Enums;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using MobileApp.Shared.Common.Helpers;
using Newtonsoft.Json;

namespace MobileApp.Shared.Controllers
{
    /// <summary>
    /// Every member is static, so the class is used without creating an instance.
    /// </summary>
    public class UserController
    {
        /// <summary>
        /// Local time of the last completed GetCustomerDetails call. It stays DateTime.MinValue
        /// until the first fetch finishes, and a fetch that throws leaves the previous value in
        /// place.
        /// </summary>
        private static DateTime lastCustomerDetailsFetch;
        public static DateTime LastCustomerDetailsFetch => lastCustomerDetailsFetch;

        public static async Task<CustomerDetails> GetCustomerDetails()
        {
            // Each read method from here through GetPaymentPlanQuote runs this same check before
            // it creates a client.
            AsyncHelper.AssertIsOnBackgroundThread();
            var client = CommonHelper.GetApiClient();
            var details = await client.Get<CustomerDetails>("api/v1/MyAccount/CustomerDetails?responseContent=Extended");
            // The stamp is set only after the awaited request returns, so it records completed
            // fetches and not attempts.
            lastCustomerDetailsFetch = DateTime.Now;
            return details;
        }

        public static async Task<List<PhoneContact>> GetPhoneContacts(string customerId)
        {
            AsyncHelper.AssertIsOnBackgroundThread();
            var client = CommonHelper.GetApiClient();
            // The session access token goes in the authenticationKey query value, as in the other
            // id-based lookups below. SessionContext.Current must therefore be set before any of
            // them is called.
            var contacts = await client.Get<List<PhoneContact>>("api/v1/MyAccount/ContactDetails?authenticationKey=" + Models.SessionContext.Current.ApiAccessToken + "&customerId=" + customerId);
            return contacts;
        }
        public static async Task<IEnumerable<Payment>> GetPaymentHistory(string accountId, string contractId)
        {
            AsyncHelper.AssertIsOnBackgroundThread();
            var client = CommonHelper.GetApiClient();
            var payments = await client.Get<IEnumerable<Payment>>("api/v1/MyAccount/PaymentHistory?authenticationKey=" + Models.SessionContext.Current.ApiAccessToken + "&accountId=" + accountId + "&contractId=" + contractId);
            return payments;
        }
        public static async Task<IEnumerable<Instalment>> GetInstallment(string accountId, string contractId)
        {
            AsyncHelper.AssertIsOnBackgroundThread();
            var client = CommonHelper.GetApiClient();
            var installments = await client.Get<IEnumerable<Instalment>>("api/v1/MyAccount/GetInstallment?authenticationKey=" + Models.SessionContext.Current.ApiAccessToken + "&accountId=" + accountId + "&contractId=" + contractId);
            return installments;
        }
        public static async Task<decimal> GetCurrentBalance(string accountId, string contractId)
        {
            AsyncHelper.AssertIsOnBackgroundThread();
            var client = CommonHelper.GetApiClient();
            // The balance arrives as a string and Convert.ToDecimal parses it with the invariant
            // culture; null gives 0 and a non-numeric value throws FormatException.
            var balance = await client.Get<string>("api/v1/MyAccount/CurrentBalance?authenticationKey=" + Models.SessionContext.Current.ApiAccessToken + "&accountId=" + accountId + "&contractId=" + contractId);
            return Convert.ToDecimal(balance, CultureInfo.InvariantCulture);
        }
        public static async Task<string> GetBillPDF(string documentReference, string contractId)
        {
            AsyncHelper.AssertIsOnBackgroundThread();
            var client = CommonHelper.GetApiClient();
            // Unlike the id-based lookups, this request carries no authenticationKey, and the bill
            // comes back as a raw string that is passed through unchanged.
            var billDetails = await client.Get<string>("api/v1/MyAccount/Bill?documentReference=" + documentReference + "&contractId=" + contractId);
            return billDetails;
        }

        public static async Task<List<Property>> GetProperty(string accountId, string contractId)
        {
            AsyncHelper.AssertIsOnBackgroundThread();
            var client = CommonHelper.GetApiClient();
            var properties = await client.Get<List<Property>>("api/v1/MyAccount/GetProperty?authenticationKey=" + Models.SessionContext.Current.ApiAccessToken + "&accountId=" + accountId + "&contractId=" + contractId);
            return properties;
        }
        public static async Task<List<MeterReading>> GetMeterReadings(string accountId, string contractId)
        {
            AsyncHelper.AssertIsOnBackgroundThread();
            var client = CommonHelper.GetApiClient();
            var meterReadings = await client.Get<List<MeterReading>>("api/v1/MyAccount/GetMeterReadings?authenticationKey=" + Models.SessionContext.Current.ApiAccessToken + "&accountId=" + accountId + "&contractId=" + contractId);
            return meterReadings;
        }
        public static async Task<List<WaterMeter>> GetMeters(string accountId, string contractId)
        {
            AsyncHelper.AssertIsOnBackgroundThread();
            var client = CommonHelper.GetApiClient();
            var meters = await client.Get<List<WaterMeter>>("api/v1/MyAccount/GetMeterList?authenticationKey=" + Models.SessionContext.Current.ApiAccessToken + "&accountId=" + accountId + "&contractId=" + contractId);
            return meters;
        }
        public static async Task<Address> GetAddressDetails(string accountId, string contractId)
        {
            AsyncHelper.AssertIsOnBackgroundThread();
            var client = CommonHelper.GetApiClient();
            var address = await client.Get<Address>("api/v1/MyAccount/GetAddressDetails?authenticationKey=" + Models.SessionContext.Current.ApiAccessToken + "&accountId=" + accountId + "&contractId=" + contractId);
            return address;
        }

        public static async Task<string> GetEmailAddress(string customerId)
        {
            AsyncHelper.AssertIsOnBackgroundThread();
            var client = CommonHelper.GetApiClient();
            // UpdateEmailAddress and CancelEmailUpdate call this to refresh the stored address
            // after a change.
            var emailAddress = await client.Get<string>("api/v1/MyAccount/CustomerEmail?authenticationKey=" + Models.SessionContext.Current.ApiAccessToken + "&customerId=" + customerId);
            return emailAddress;
        }

        public static async Task<IEnumerable<BillDetails>> GetBillHistory()
        {
            AsyncHelper.AssertIsOnBackgroundThread();
            var client = CommonHelper.GetApiClient();
            // Needs UserContext.Current.CustomerDetails with an ActiveSchedule. If any step in
            // that chain is null, a NullReferenceException is thrown before any request is sent.
            var history = await client.Get<IEnumerable<BillDetails>>("api/v1/MyAccount/BillHistory?accountId=" + Models.UserContext.Current.CustomerDetails.AccountId + "&contractId=" + Models.UserContext.Current.CustomerDetails.ActiveSchedule.ContractId);
            // The history is cached on the active schedule and BillHistoryFetched is set so later
            // code can reuse it. Neither is touched if the request throws.
            Models.UserContext.Current.CustomerDetails.ActiveSchedule.BillingHistory = history;
            Models.UserContext.Current.CustomerDetails.ActiveSchedule.BillHistoryFetched = true;
            return history;
        }

        public static async Task<IEnumerable<CustomerBankDetails>> GetBankDetails()
        {
            AsyncHelper.AssertIsOnBackgroundThread();
            var client = CommonHelper.GetApiClient();
            var bankDetails = await client.Get<IEnumerable<CustomerBankDetails>>("api/v1/MyAccount/AllBankDetails");
            return bankDetails;
        }

        public static async Task<IEnumerable<AvailablePaymentPlan>> GetAvailablePaymentPlans()
        {
            AsyncHelper.AssertIsOnBackgroundThread();
            var client = CommonHelper.GetApiClient();
            // IsMeasured is a bool, so interpolation sends True or False as the measured value.
            var planss = await client.Get<IEnumerable<AvailablePaymentPlan>>($"api/v1/MyAccount/AvailablePaymentPlans?measured={Models.UserContext.Current.CustomerDetails.ActiveSchedule.IsMeasured}");
            return planss;
        }

        public static async Task<PaymentPlanQuote> GetPaymentPlanQuote(string code, Frequency frequency, int day)
        {
            AsyncHelper.AssertIsOnBackgroundThread();
            var client = CommonHelper.GetApiClient();
            // frequency is written by its enum member name, and the schedule, account and contract
            // ids come from UserContext.Current, so the active schedule must be set first.
            var quote = await client.Get<IEnumerable<PaymentPlanQuote>>($"api/v1/MyAccount/PaymentPlanQuote?codes={code}&scheduleId={Models.UserContext.Current.ActiveScheduleId}&accountId={Models.UserContext.Current.CustomerDetails.AccountId}&contractId={Models.UserContext.Current.CustomerDetails.ActiveSchedule.ContractId}&frequency={frequency}&day={day}");
            // The endpoint replies with a list; only the first quote is kept, and an empty list
            // gives null.
            return quote.FirstOrDefault();
        }

        /// <summary>
        /// The password-reset calls neither assert a background thread nor catch errors, so any
        /// failure from Post reaches the caller.
        /// </summary>
        public static async Task ResetPassword(ResetPasswordRequest request)
        {
            var client = CommonHelper.GetApiClient();
            await client.Post("api/v1/MyAccount/ResetPassword", request);
        }

        public static async Task ResetPasswordLink(ResetPasswordLinkRequest request)
        {
            var client = CommonHelper.GetApiClient();
            await client.Post("api/v1/MyAccount/ResetPasswordLink", request);
        }

        /// <summary>
        /// Returns the list exactly as Get deserializes it, and any exception propagates.
        /// GetCustomerReferenceFromEmail calls the same endpoint but returns null on failure.
        /// </summary>
        public static async Task<List<CRNLists>> GetRefCodeFromEmail(ResetPasswordLinkRequest request)
        {
            var client = CommonHelper.GetApiClient();
            var refcode = await client.Get<List<CRNLists>>("api/v1/Info/customerReferenceFromEmail?email=" + request.EmailAddress);
            var crn = refcode.ToString();
            return refcode;
        }

        public static async Task ResetPasswordValidateToken(ResetPasswordValidateTokenRequest request)
        {
            var client = CommonHelper.GetApiClient();
            await client.Post("api/v1/MyAccount/ResetPasswordValidateToken", request);
        }

        public static async Task<bool> UpdateEmailAddress(CustomerEmailUpdateRequest request)
        {
            // result starts as false, so both a thrown exception and a false reply lead to the
            // failure branch.
            bool result = false;
            var client = CommonHelper.GetApiClient();
            try
            {
                LogHelper.Logger?.Info("Process of sending the verification link Started !");
                result = await client.Post<bool, CustomerEmailUpdateRequest>("api/v1/MyAccount/BeginEmailUpdate", request);
            }
            catch (Exception ex)
            {

                LogHelper.Logger?.Warn($"Could not send verification link: Exception Occured {ex.Message}", Models.UserContext.Current.CustomerReference);
                result = false;
            }
            if (result)
            {
                // On success the stored address is re-read from the server rather than taken from
                // the request. GetEmailAddress is waited on synchronously and asserts a background
                // thread, so this method must itself run off that thread. An exception from that
                // fetch is not caught here.
                Models.UserContext.Current.CustomerDetails.EmailAddress = GetEmailAddress(Models.UserContext.Current.CustomerReference).GetAwaiter().GetResult();
                LogHelper.Logger?.Info("Process of sending the verification link completed !");
            }
            else
            {
                LogHelper.Logger?.Warn("Process of sending the verification link Failed !");
            }
            return result;
        }
        public static async Task<bool> CancelEmailUpdate(string emailAddress)
        {
            LogHelper.Logger?.Info($"Cancelling the request for pending Email verification started");
            var client = CommonHelper.GetApiClient();
            var cancelStatus = await client.Get<string>($"api/v1/MyAccount/CancelEmailUpdate?email={emailAddress}");
            // Convert.ToBoolean accepts True or False in any letter case and gives false for null.
            // Any other text throws FormatException, which is not caught. After this, the stored
            // address is refreshed from the server whether or not the cancel succeeded.
            var result = Convert.ToBoolean(cancelStatus);
            if (result)
                LogHelper.Logger?.Info($"Cancelled the request for pending Email verification is done");
            else
                LogHelper.Logger?.Info($"Cancelled the request for pending Email verification is failed");
            //Sending the actual email adress to View
            Models.UserContext.Current.CustomerDetails.EmailAddress = GetEmailAddress(Models.UserContext.Current.CustomerReference).GetAwaiter().GetResult();
            return result;
        }

        public static async Task<CustomerEmailUpdate> RetrievePendingEmail(string emailAddress)
        {
            LogHelper.Logger?.Info($"Retrieval of pending Email verification started");
            var client = CommonHelper.GetApiClient();
            // Starts from an empty CustomerEmailUpdate, so a failed request yields that empty
            // object instead of an exception. This includes a missing UserContext, because the
            // context is read inside the try. Failures are logged at Info level.
            CustomerEmailUpdate pendingDetails = new CustomerEmailUpdate();
            try
            {
                pendingDetails = await client.Get<CustomerEmailUpdate>($"api/v1/MyAccount/RetrievePendingEmail?email={emailAddress}&accountId={Models.UserContext.Current.CustomerDetails.AccountId}");
                LogHelper.Logger?.Info($"Retrieval of pending Email verification is done");
            }
            catch (Exception ex)
            {
                LogHelper.Logger?.Info($"Retrieval of pending Email verification is failed with Exception - {ex}");
            }
            return pendingDetails;
        }

        public static async Task<bool> SaveEmailAddress(string emailAddress)
        {
            var client = CommonHelper.GetApiClient();
            var request = new UpdateEmailAddressRequest
            {
                EmailAddress = emailAddress
            };
            bool result;
            try
            {
                result = await client.Post<bool, UpdateEmailAddressRequest>("api/v1/MyAccount/EmailAddress", request);
            }
            catch (Exception ex)
            {

                LogHelper.Logger?.Warn($"Could not save email change: {ex.Message}", Models.UserContext.Current.CustomerReference);
                result = false;
            }
            if (result)
            {
                // The given address is stored directly, without reading it back from the server as
                // UpdateEmailAddress does.
                Models.UserContext.Current.CustomerDetails.EmailAddress = emailAddress;
                LogHelper.Logger?.Info("Email address change");
            }
            else
                LogHelper.Logger?.Warn("Email address change failed");

            return result;
        }

        public static async Task<bool> SavePhoneNumbers(List<PhoneContact> details)
        {
            var phoneNumbers = new List<TelephoneNumber>();
            // Each PhoneContact is copied to a TelephoneNumber, with IsPreferred becoming
            // IsPrimary and IsSMS becoming IsSms. A null list throws here, before any request is
            // made.
            foreach (var contact in details)
            {
                phoneNumbers.Add(new TelephoneNumber { Number = contact.Number, Code = contact.Code, IsPrimary = contact.IsPreferred, IsSms = contact.IsSMS, Type = contact.Type });
            }
            var client = CommonHelper.GetApiClient();
            var request = new UpdatePhoneNumbersRequest
            {
                TelephoneNumbers = phoneNumbers
            };
            bool result;
            try
            {
                result = await client.Post<bool, UpdatePhoneNumbersRequest>("api/v1/MyAccount/TelephoneNumber", request);
            }
            catch (Exception ex)
            {

                LogHelper.Logger.Warn($"Failed to save phone number change: {ex.Message}", Models.UserContext.Current.CustomerReference);
                result = false;
            }
            if (result)
            {
                // The caller's list object itself becomes the stored PhoneContacts, so later edits
                // to that list show up in UserContext.
                Models.UserContext.Current.CustomerDetails.PhoneContacts = details;
                LogHelper.Logger?.Info("Phone numbers change");
            }
            else
                LogHelper.Logger?.Warn("Phone numbers change failed");
            return result;
        }

        public static async Task<bool> SaveBillingPreferenceChange(bool eBilling)
        {
            var client = CommonHelper.GetApiClient();
            // eBilling maps straight onto the request's Paperless flag; the log line below reads
            // it back as paperless or paper.
            var request = new UpdateBillingPreferenceRequest
            {
                Paperless = eBilling
            };
            bool result;
            try
            {
                result = await client.Post<bool, UpdateBillingPreferenceRequest>("api/v1/MyAccount/BillingPreference", request);
            }
            catch (Exception ex)
            {

                LogHelper.Logger.Warn($"Failed to save billing preference change: {ex.Message}", Models.UserContext.Current.CustomerReference);
                result = false;
            }

            if (result)
            {
                // The write-back is guarded, so a successful save still returns true when no
                // customer details are loaded.
                if (Models.UserContext.Current != null && Models.UserContext.Current.CustomerDetails != null)
                {
                    Models.UserContext.Current.CustomerDetails.EBilling = eBilling;
                }
                LogHelper.Logger?.Info("Billing preference change : " + (request.Paperless ? "paperless" : "paper"));
            }
            else
                LogHelper.Logger?.Warn("Billing preference change failed");
            return result;
        }

        public static async Task<bool> UpdatePaymentSchedule(UpdatePaymentScheduleRequest request)
        {
            var client = CommonHelper.GetApiClient();
            // Success means only that Post finished without throwing; any exception is logged and
            // returned as false. UpdateBankDetails follows the same pattern.
            try
            {
                await client.Post("/api/v1/MyAccount/PaymentSchedule", request);
                LogHelper.Logger?.Info("Payment schedule changed");
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Logger?.Error(ex);
                return false;
            }
        }

        public static async Task<bool> UpdateBankDetails(UpdateBankDetailsRequest request)
        {
            var client = CommonHelper.GetApiClient();
            try
            {
                await client.Post("api/v1/MyAccount/BankDetails", request);
                LogHelper.Logger?.Info("Bank details change");
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Logger?.Error(ex);
                return false;
            }
        }

        public static async Task<List<CRNLists>> GetCustomerReferenceFromEmail(string email)
        {
            // Stays null unless deserialization succeeds. Any failure, including the thread
            // assertion inside the try, is logged and returns null.
            List<CRNLists> result = null;
            try
            {
                AsyncHelper.AssertIsOnBackgroundThread();
                var client = CommonHelper.GetApiClient();
                var results = await client.Get<Object>("api/v1/Info/customerReferenceFromEmail?email=" + email);
                // The reply is read as an untyped object, and its ToString text is then
                // deserialized with JsonConvert into CRNLists entries.
                result = JsonConvert.DeserializeObject<List<CRNLists>>(results.ToString());
                LogHelper.Logger?.Info("Get Customer Reference from Emaile");
                return result;
            }
            catch (Exception ex)
            {
                LogHelper.Logger?.Error(ex);
                return result;
            }
        }
    }
}
