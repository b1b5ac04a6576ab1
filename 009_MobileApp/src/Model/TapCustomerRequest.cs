/*
 * Customer record for a request, with account id, name, phone, email, notes, id, token and a group
 * list.
 */
using System.Collections.Generic;

namespace MobileApp.Model
{
    public class TapCustomerRequest
    {
        public int account_id { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string phone_number { get; set; }
        public string email { get; set; }
        public string notes { get; set; }
        public int id { get; set; }
        public string token { get; set; }
        /// <summary>
        /// The group list holds untyped objects and is null until assigned.
        /// </summary>
        public List<object> group { get; set; }
    }
}
