/*
 * One error from an API call: a numeric code and its message.
 */
namespace MobileApp.Common.ApiContainer
{
    public class CallErrorContainer
    {
        public int ErrorCode { get; set; }

        public string ErrorMessage { get; set; }
    }
}
