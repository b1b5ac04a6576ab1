namespace MobileApp.Model
{
    /// <summary>
    /// ValidationTime is text and is not parsed here. When unset, UserId reads 0 and IsSubUser
    /// reads false; the strings may be null.
    /// </summary>
    public class GetToken
    {
        /// <summary>
        /// Gets or sets UserId Response
        /// </summary>
        public int UserId { get; set; }

        /// <summary>
        /// Gets or sets IsSubUser Response
        /// </summary>
        public bool IsSubUser { get; set; }

        /// <summary>
        /// Gets or sets ValidationTime Response
        /// </summary>
        public string ValidationTime { get; set; }

        /// <summary>
        /// Gets or sets Token
        /// </summary>
        public string Token { get; set; }

        /// <summary>
        /// Gets or sets Status Token
        /// </summary>
        public string Status { get; set; }
    }
}
