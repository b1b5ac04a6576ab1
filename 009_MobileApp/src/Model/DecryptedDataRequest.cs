using System;
using System.Linq;

namespace MobileApp.Model
{
    /// <summary>
    /// Request to decrypt card data read by a card reader, keyed by the device's KSN.
    /// </summary>
    public class DecryptedDataRequest
    {
        /// <summary>
        /// ICData value coming from Device
        /// </summary>
        public string ICData { set; get; }
        /// <summary>
        /// KSN value coming from Device
        /// </summary>
        public string KSNValue { set; get; }

        /// <summary>
        /// 0 for Web Payment
        /// 1 for Block Button
        /// 2 for Calculator Button
        /// 3 for Pos Payment
        /// 4 for Quote Payment
        /// </summary>
        public int Type { get; set; }
        /// <summary>
        /// Device ID registered for which the encrypted data is generated
        /// default it should be blank
        /// </summary>
        public string PaymentDeviceID { get; set; }
        /// <summary>
        /// No default is set, so it is null unless assigned.
        /// </summary>
        public string PaymentDeviceName { get; set; }
        /// <summary>
        /// Card Number
        /// </summary>
        public string CardNumber { get; set; }
        /// <summary>
        /// MerchantID
        /// </summary>
        public string MerchantID { get; set; }
        /// <summary>
        /// Defaults to 0 when not supplied.
        /// </summary>
        public int UserID { get; set; }
    }
}
