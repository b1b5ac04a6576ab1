/*
 * Email and password sign-in payload.
 */
namespace Application.Shared.UserRequests
{
    public class SignInUserWithPasswordRequest
    {
        public string Email { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// A public field initialized to true in every instance, whichever constructor runs;
        /// callers can still overwrite it.
        /// </summary>
        public bool ReturnSecureToken = true;

        public SignInUserWithPasswordRequest() { }

        public SignInUserWithPasswordRequest(
            string email,
            string password
        )
        {
            Email = email;
            Password = password;
        }
    }
}
