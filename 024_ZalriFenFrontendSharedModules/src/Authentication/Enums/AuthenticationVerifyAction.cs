namespace ZalriFen.Frontend.Shared.Modules.Authentication.Enums
{
    /// <summary>
    /// Outcome of a signing step and what the device must do next.
    /// </summary>
    public enum AuthenticationVerifyAction
    {
        /// <summary>
        /// Signing succeeded.
        /// </summary>
        Success,

        /// <summary>
        /// Authentication failed, device must retry
        /// </summary>
        Retry,

        /// <summary>
        /// Authentication failed, and chosen as last try by backend, device must destory
        /// </summary>
        LogoutAndBlock,

        /// <summary>
        /// User cancelled
        /// </summary>
        Cancelled
    }
}
