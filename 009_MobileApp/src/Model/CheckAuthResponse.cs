/*
 * CheckAuthRequest sends a merchant id and token. CheckAuthResponse returns a status flag, a
 * numeric code, a message and a Data payload holding a user record, its Merchant and a list of
 * MerchantAccountDetail entries.
 */
using System;
using System.Collections.Generic;

namespace MobileApp.Model
{
    public class CheckAuthRequest
    {
        public string merchantId { get; set; }
        public string token { get; set; }
    }
    public class CheckAuthResponse
    {
        public bool status { get; set; }
        public int statusCode { get; set; }
        public string message { get; set; }
        public Data data { get; set; }
    }

    public class Data
    {
        public int id { get; set; }
        public int merchants_table_id { get; set; }
        public string type { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string email { get; set; }
        public string password { get; set; }
        public DateTime createdAt { get; set; }
        public DateTime updatedAt { get; set; }
        /// <summary>
        /// Typed object rather than DateTime, so null or any other shape is accepted, and callers
        /// must cast it before use.
        /// </summary>
        public object deletedAt { get; set; }
        public Merchant merchant { get; set; }
        public List<MerchantAccountDetail> merchantAccountDetails { get; set; }
    }
}
