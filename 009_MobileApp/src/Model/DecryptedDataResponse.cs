/*
 * Status strings plus one DecryptedResponseData payload; members have no defaults and stay null
 * until set.
 */
namespace MobileApp.Model
{
    public class DecryptedDataResponse
    {
        public string Message { get; set; }
        public string StatusCode { get; set; }
        public string Status { get; set; }
        public DecryptedResponseData ResponseData { get; set; }
    }
}
