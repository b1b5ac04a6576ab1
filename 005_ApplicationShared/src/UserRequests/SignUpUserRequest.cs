/*
 * Sign-up payload of email, first name, last name and password, all strings. The constructor
 * arguments follow that order, and the parameterless constructor leaves every field null.
 */
namespace Application.Shared.UserRequests
{
    public class SignUpUserRequest
    {
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Password { get; set; }

        public SignUpUserRequest() { }

        public SignUpUserRequest(
            string email,
            string firstName,
            string lastName,
            string password
        )
        {
            Email = email;
            FirstName = firstName;
            LastName = lastName;
            Password = password;
        }
    }
}
