/*
 * Login result with boolean status, numeric code, message and a LoginData payload.
 */
namespace MobileApp.Model
{
    public class TapLoginResponse
    {
        public bool status { get; set; }
        public int statusCode { get; set; }
        public string message { get; set; }
        public LoginData data { get; set; }
    }
}
