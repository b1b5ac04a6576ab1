namespace MobileApp.Model
{
    /// <summary>
    /// TokenExpiaryTime is kept as text and is not parsed here, so its format is whatever the
    /// sender wrote. The strings may be null; nothing defaults them.
    /// </summary>
    public class GenerateNewTokenResponseData
    {
        /// <summary>
        /// Gets or sets UserId Response
        /// </summary>
        public int UserId { get; set; }

        /// <summary>
        /// Gets or sets EmailId Response
        /// </summary>
        public string EmailId { get; set; }

        /// <summary>
        /// Gets or sets TokenExpiaryTime Response
        /// </summary>
        public string TokenExpiaryTime { get; set; }

        /// <summary>
        /// Gets or sets IsTokenVerified Response
        /// </summary>
        public bool IsTokenVerified { get; set; }

        /// <summary>
        /// Gets or sets Token
        /// </summary>
        public string Token { get; set; }
    }
}
