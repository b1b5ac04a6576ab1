/*
 * Sign-in result: the user's Id and names, plus Token and RefreshToken. Parameters are in
 * alphabetical order, so id comes second and goes to the base. refreshToken comes before token,
 * and both are strings, so swapping them still compiles.
 */
using Application.Shared.BaseResponses;

namespace Application.Shared.UserResponses
{
    public class SignInUserResponse: BaseResponse
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string RefreshToken { get; set; }
        public string Token { get; set; }

        public SignInUserResponse() : base() { }

        public SignInUserResponse(
            string firstName,
            string id,
            string lastName,
            string refreshToken,
            string token
        ) : base(id)
        {
            FirstName = firstName;
            LastName = lastName;
            RefreshToken = refreshToken;
            Token = token;
        }
    }
}
