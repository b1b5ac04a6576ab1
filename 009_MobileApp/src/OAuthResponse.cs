/// <summary>
/// Holds an OAuth token response, with expires_in kept as a string.
/// </summary>
public class OAuthResponse
    {
        public string access_token { get; set; }
        public string token_type { get; set; }
        public string expires_in { get; set; }
    public string userName { get; set; }
}
