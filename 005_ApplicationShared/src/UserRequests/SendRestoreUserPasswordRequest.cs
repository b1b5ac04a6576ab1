/*
 * Password reset request for an email address.
 */
namespace Application.Shared.UserRequests
{
    public class SendRestoreUserPasswordRequest
    {
        public string Email { get; set; }
        /// <summary>
        /// A public field rather than a property; its initializer runs for either constructor, so
        /// each instance starts with this fixed value.
        /// </summary>
        public string RequestType = "PASSWORD_RESET";

        public SendRestoreUserPasswordRequest() { }

        public SendRestoreUserPasswordRequest(
            string email
        )
        {
            Email = email;
        }
    }
}
