/*
 * Holds message names as static read-only strings, each equal to its field name, so code that
 * sends a message and code that listens for it match on one value.
 */
namespace MobileApp.Shared.Constants
{
    public static class MessagingCenterConstants
    {
        public static readonly string AuthenticationChanged = "AuthenticationChanged";
        public static readonly string CustomerDetailsFetched = "CustomerDetailsFetched";
        public static readonly string NoConnectivityException = "NoConnectivityException";
        public static readonly string ScheduleSwitched = "ScheduleSwitched";
        public static readonly string AccountRegistered = "AccountRegistered";
        public static readonly string LaunchFeatureRequest = "LaunchFeatureRequest";
    }
}
