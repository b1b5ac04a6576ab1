/*
 * Response carrying a status flag, numeric code, message and a DataDetails customer record with
 * name, contact details, status text fields and timestamps.
 */
using System;

namespace MobileApp.Model
{
    public class TapCustomerResponse
    {
        public bool status { get; set; }
        public int statusCode { get; set; }
        public string message { get; set; }
        public DataDetails data { get; set; }
    }

    public class DataDetails
    {
        public string review_sms_status { get; set; }
        public string non_customer_status { get; set; }
        public string contact_request { get; set; }
        public int id { get; set; }
        public int account_id { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string phone_number { get; set; }
        public string notes { get; set; }
        public string email { get; set; }
        public string opt_in_status { get; set; }
        public int customer_created_type_id { get; set; }
        /// <summary>
        /// DateTime cannot be null, so if never assigned this and createdAt hold DateTime.MinValue.
        /// </summary>
        public DateTime updatedAt { get; set; }
        public DateTime createdAt { get; set; }
    }
}
