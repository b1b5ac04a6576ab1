/*
 * Five unguarded strings describing a gift card status; each is null until set.
 */
namespace MobileApp.Model
{
    public class GiftCardStatusMobile
    {
        public string Message { get; set; }

        public string StatusCode { get; set; }

        public string Status { get; set; }

        public string Response { get; set; }

        public string TokenStatus { get; set; }
    }
}
