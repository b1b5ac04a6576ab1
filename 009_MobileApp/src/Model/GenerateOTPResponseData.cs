namespace MobileApp.Model
{
    /// <summary>
    /// Otp is an int, so leading zeros and the digit count are not kept.
    /// </summary>
    public class GenerateOTPResponseData
    {
        /// <summary>
        /// Gets or sets IsOTPGenerated
        /// </summary>
        public bool IsOTPGenerated { get; set; }

        /// <summary>
        /// Gets or sets OTP
        /// </summary>
        public int Otp { get; set; }        
    }
}
