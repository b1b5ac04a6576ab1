/*
 * Groups a version, a data string, a signature and a Header into one payment data object.
 */
namespace MobileApp.PayeezyModel
{
    public class paymentData
    {
        public string version { get; set; }
        public string data { get; set; }
        public string signature { get; set; }
        public Header header { get; set; }
    }
}
