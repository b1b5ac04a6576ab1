/*
 * Holds the status reply to an OTP check, plus a data type whose IsOTPValidated flag is a string,
 * not a bool.
 */
namespace MobileApp.Model
{
    public class ValidateOTPResponse
    {
        public string Status { get; set; }
        public string StatusCode { get; set; }
        public string Message { get; set; }
    }
    public class ValidateOTPResponseData
    {
        public string IsOTPValidated { get; set; }
    }
}
