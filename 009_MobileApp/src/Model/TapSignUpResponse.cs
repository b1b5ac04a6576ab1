/*
 * Sign-up result whose status code, status and message are all strings.
 */
namespace MobileApp.Model
{
    public class TapSignUpResponse
    {
        public string StatusCode { get; set; }
        public string Status { get; set; }
        public string Message { get; set; }
    }
}
