/*
 * Sign-up result: the new user's Id through the base, plus Token and RefreshToken. The constructor
 * takes id, then the refresh token, then the token.
 */
using Application.Shared.BaseResponses;

namespace Application.Shared.UserResponses
{
    public class SignUpUserResponse: BaseResponse
    {
        public string RefreshToken { get; set; }
        public string Token { get; set; }

        public SignUpUserResponse() : base() { }

        public SignUpUserResponse(
            string id,
            string refereshToken,
            string token
        ) : base(id)
        {
            RefreshToken = refereshToken;
            Token = token;
        }
    }
}
