/*
 * Status reply with three plain strings that, unlike the guarded responses, can be null.
 */
namespace MobileApp.Model
{
    public class ReviewGenerationResponse
    {
        public string StatusCode { get; set; }
        public string Status { get; set; }
        public string Message { get; set; }
    }
}
