namespace MobileApp.Shared.Models.Password
{
    /// <summary>
    /// Defines the different statuses during the change password process.
    /// </summary>
    public enum ChangePasswordStatus
    {
        /// <summary>
        /// Steps of the change password flow, in order.
        /// </summary>
        Start, ChooseNewPassword, Finished
    }
}
