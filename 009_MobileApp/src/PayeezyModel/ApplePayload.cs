/*
 * Data shapes for a payment gateway exchange: ApplePayloadRequest sends the transaction type,
 * merchant reference, method, billing address, 3-D Secure data and a recurring flag, and
 * ApplePayloadResponse carries the gateway's result back. Property names are lowercase with
 * underscores, so a serializer that maps by property name writes these exact field names.
 */
namespace MobileApp.PayeezyModel
{
    public class ApplePayloadRequest
    {
        /// <summary>
        /// Constant.purchase and Constant.authorize hold strings of the kind this field takes.
        /// </summary>
        public string transaction_type { get; set; }
        public string merchant_ref { get; set; }
        public string method { get; set; }
        public BillingAddress billing_address { get; set; }
        public ThreeDSData threeDS { get; set; }
        public bool recurring { get; set; }
    }

    /// <summary>
    /// Flat address record; every field is a free-form string with no format or length checks.
    /// </summary>
    public class BillingAddress
    {
        public string name { get; set; }
        public string street { get; set; }
        public string state_province { get; set; }
        public string city { get; set; }
        public string country { get; set; }
        public string email { get; set; }
        public string phone { get; set; }
        public string zip_postal_code { get; set; }
    }

    /// <summary>
    /// Every field, amount included, is a string, so callers parse amounts and status codes
    /// themselves.
    /// </summary>
    public class ApplePayloadResponse
    {
        public string method { get; set; }
        public string amount { get; set; }
        public string currency { get; set; }
        public string transaction_status { get; set; }
        public string validation_status { get; set; }
        public string transaction_type { get; set; }
        public string transaction_id { get; set; }
        public string transaction_tag { get; set; }
        public string bank_resp_code { get; set; }
        public string bank_message { get; set; }
        public string gateway_resp_code { get; set; }
        public string gateway_message { get; set; }
        public string correction_id { get; set; }
        public string special_payment { get; set; }
    }

}
