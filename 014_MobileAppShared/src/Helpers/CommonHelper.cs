/*
 * Holds the app's single, lazily created API client and some shared utilities: a connectivity
 * check through DependencyService, email validation, and MessagingCenter messages that ask for a
 * feature to be launched by name. The client is built on first use from the current environment,
 * logger, session and connectivity service, and later calls refresh its headers instead.
 * ResetApiClient clears it, so the next GetApiClient builds a new one.
 */
using MobileApp.Shared.Constants;
using MobileApp.Shared.Models;
using CYVETO.Api.ApiClient;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace MobileApp.Shared.Helpers
{
    public static class CommonHelper
    {
        /// <summary>
        /// Null until the first GetApiClient call, and again after ResetApiClient.
        /// </summary>
        private static ApiClient apiClient;

        public static ApiClient GetApiClient()
        {
            if (apiClient == null)
            {
                apiClient = new ApiClient(EnvironmentContext.Current, Common.Helpers.LogHelper.Logger,
                                                                SessionContext.Current, DependencyService.Get<IConnectivityCheckService>());
            }
            else
            {
                // Each later call refreshes the headers before returning the same instance.
                apiClient.RefreshHeaders();
            }
            return apiClient;
        }

        public static bool HasConnectivity
        {
            get
            {
                var connectivityService = DependencyService.Get<IConnectivityCheckService>();

                return connectivityService.HasConnectivity;
            }
        }

        public static void DisplayNotImplemented(string title)
        {
        }

        public static void ResetApiClient()
        {
            apiClient = null;
        }

        public static void RefreshHeaders()
        {
            // apiClient is used directly here, so GetApiClient must have run since the last reset;
            // the headers are cleared first and then rebuilt.
            apiClient.Headers.Clear();
            apiClient.RefreshHeaders();
        }

        public static bool IsEmailValid(string emailAddress)
        {
            // Case-insensitive match against the whole string; Regex.IsMatch throws on a null
            // input.
            return Regex.IsMatch(emailAddress, @"^(?("")("".+?(?<!\\)""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$", RegexOptions.IgnoreCase);
        }
        public static bool SendReportALeakLaunchRequest()
        {
            // Each Send method posts a LaunchFeatureRequest naming one feature and always returns
            // false.
            MessagingCenter.Send(new LaunchFeatureRequest("ReportALeak"), MessagingCenterConstants.LaunchFeatureRequest);
            return false;
        }
        public static bool SendContactUsLaunchRequest()
        {
            MessagingCenter.Send(new LaunchFeatureRequest("ContactUs"), MessagingCenterConstants.LaunchFeatureRequest);
            return false;
        }

        public static bool SendDirectDebitLaunchRequest()
        {
            MessagingCenter.Send(new LaunchFeatureRequest("DirectDebit"), MessagingCenterConstants.LaunchFeatureRequest);
            return false;
        }
    }
}
