/*
 * Result of a review send: boolean status, numeric status code and message.
 */
namespace MobileApp.Model
{
    public class SendReviewResponse
    {
        public bool status { get; set; }
        public int statusCode { get; set; }
        public string message { get; set; }
    }
}
