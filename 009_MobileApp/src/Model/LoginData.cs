/*
 * Describes a logged-in account as nested objects: LoginData holds the user, its Merchant, a role
 * list and merchant account details, and each account detail may carry a review-site setting.
 * Newtonsoft.Json matches keys to these lower-case property names by default, so renaming a
 * property changes which key it binds to.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace MobileApp.Model
{
    public class LoginData
    {
        public int id { get; set; }
        public int merchants_table_id { get; set; }
        public string type { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string email { get; set; }
        public string password { get; set; }
        /// <summary>
        /// A missing key leaves these as DateTime.MinValue, and a JSON null for a non-nullable
        /// DateTime fails deserialization.
        /// </summary>
        public DateTime createdAt { get; set; }
        public DateTime updatedAt { get; set; }
        public object deletedAt { get; set; }
        public Merchant merchant { get; set; }
        public List<RoleData> roles { get; set; }
        public List<MerchantAccountDetail> merchantAccountDetails { get; set; }
    }

    public class MerchantAccountDetail
    {
        public int id { get; set; }
        /// <summary>
        /// is_active is a string, not a bool, so any test on it compares text.
        /// </summary>
        public string is_active { get; set; }
        public object parent_id { get; set; }
        public string dba { get; set; }
        public string email { get; set; }
        public object city { get; set; }
        public object state { get; set; }
        public string country { get; set; }
        public object zip { get; set; }
        public object address1 { get; set; }
        public object address2 { get; set; }
        public object address3 { get; set; }
        public string nick_name { get; set; }
        public ReviewSitesConfiguration review_sites_configuration { get; set; }
    }

    public class ReviewSitesConfiguration
    {
        public bool automated_review_request { get; set; }
    }
}
