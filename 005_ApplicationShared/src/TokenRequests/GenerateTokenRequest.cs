/*
 * Token refresh payload: the refresh token plus a fixed grant type.
 */
namespace Application.Shared.TokenRequests
{
    public class GenerateTokenRequest
    {
        /// <summary>
        /// Getter-only and constant, so every instance reports "refresh_token".
        /// </summary>
        public string Grant_type { get => "refresh_token"; }
        public string Refresh_token { get; set; }

        public GenerateTokenRequest() { }

        public GenerateTokenRequest(
            string refresh_token
        )
        {
            Refresh_token = refresh_token;
        }
    }
}
