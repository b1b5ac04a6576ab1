/*
 * Groups card input for a payment: number, type, CVV, expiry, zip, KSN and PinKSN, ICData,
 * Track2Data, PIN, chip type and entry mode. No property is validated, so the strings start null
 * and DeviceType and Type start at 0.
 */
namespace MobileApp.Model
{
    public class CardDetails
    {
        public string CardNumber { get; set; }
        public string CardType { get; set; }
        public string CVV { get; set; }
        public string ExpiryDate { get; set; }
        public string ZipCode { get; set; }
        public string KSN { get; set; }
        public string PinKSN { get; set; }
        public int DeviceType { get; set; }
        public bool IsLevel2 { get; set; }
        public string ICData { get; set; }
        public string Track2Data { get; set; }
        public string Pin { get; set; }
        public int Type { get; set; }
        public string ChipType { get; set; }
        public string CardEntryMode { get; set; }
    }
}
