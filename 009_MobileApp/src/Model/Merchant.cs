/*
 * Holds a merchant's account record, which LoginData nests: identity, database connection names,
 * messaging limits and counters, feature status strings, billing profile ids and timestamps. Field
 * names follow the lower-case key style that Newtonsoft.Json binds by name. Several flags arrive
 * as strings instead of booleans.
 */
using Newtonsoft.Json;
using System;
using System.Web;
using System.Xml.Serialization;

namespace MobileApp.Model
{
    public class Merchant
    {
        public int id { get; set; }
        public string merchant_id { get; set; }
        /// <summary>
        /// Fields typed object accept any JSON value, including null, without a type check, so code
        /// that reads them must test the runtime type before use.
        /// </summary>
        public object client_id { get; set; }
        public string dba { get; set; }
        public string nick_name { get; set; }
        public string db_name { get; set; }
        public string db_username { get; set; }
        public string db_host { get; set; }
        /// <summary>
        /// Flags such as is_active and is_training are strings, so their true and false values are
        /// whatever text the payload uses.
        /// </summary>
        public string is_active { get; set; }
        public string is_training { get; set; }
        public int segment_sent_training { get; set; }
        public string email_service { get; set; }
        public string sms_service { get; set; }
        public string segment_unlimited { get; set; }
        /// <summary>
        /// segment_limit, segment_sent and the related counters are plain ints, and nothing here
        /// checks that sent stays within the limit.
        /// </summary>
        public int segment_limit { get; set; }
        public int segment_sent { get; set; }
        public int segment_limit_per_user { get; set; }
        public int optin_count { get; set; }
        public string first_threshold_notified { get; set; }
        public string second_threshold_notified { get; set; }
        public string phone_number { get; set; }
        public object secondary_phone { get; set; }
        public object secondary_email { get; set; }
        public string sms_notification_check { get; set; }
        public string email_notification_check { get; set; }
        public string tier_billing_notification_language { get; set; }
        public string promotional_message_status { get; set; }
        public string reputation_management_status { get; set; }
        public string gotu_status { get; set; }
        public object gotu_setLiveDate { get; set; }
        public object gotu_campaignId { get; set; }
        public string review_short_url { get; set; }
        public object exceed_limit_notification_sent { get; set; }
        public object last_exceed_limit_notification_sent_time { get; set; }
        public string timezone { get; set; }
        /// <summary>
        /// last_login is a non-nullable DateTime: an absent key gives DateTime.MinValue, and a JSON
        /// null fails deserialization.
        /// </summary>
        public DateTime last_login { get; set; }
        public int sign_up_method { get; set; }
        public string sign_up_url { get; set; }
        public int starting_review_count { get; set; }
        public string is_impersonated { get; set; }
        public string is_PR_merchant { get; set; }
        public object sf_lead_id { get; set; }
        public object sf_account_id { get; set; }
        public object sf_contact_id { get; set; }
        public object sf_opportunity_id { get; set; }
        public object sf_dashboard_id { get; set; }
        public object sf_mss_id { get; set; }
        public string customerProfileId { get; set; }
        public string customerPaymentProfileId { get; set; }
        public string is_lang { get; set; }
        public string gateway_type { get; set; }
        public string token { get; set; }
        public DateTime createdAt { get; set; }
        public DateTime updatedAt { get; set; }
    }
}
