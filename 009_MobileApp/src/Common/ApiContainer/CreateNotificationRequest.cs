/*
 * Request data for creating a notification: app and device ids, token and author, message and body
 * as string-keyed dictionaries, email and SMS switches, and optional linked page, categories,
 * schedule time, receipt id and role.
 */
using System;
using System.Collections.Generic;

namespace MobileApp.Common.ApiContainer
{
    public class CreateNotificationRequest
    {
        public int MobileApplicationId { get; set; }

        public int? Version { get; set; }

        public string DeviceId { get; set; }

        public string Token { get; set; }

        public string Author { get; set; }

        public Dictionary<string, string> Message { get; set; }

        public Dictionary<string, string> Body { get; set; }

        public bool EmailEnabled { get; set; }
        
        public bool SmsEnabled { get; set; }

        public int? LinkedPageId { get; set; }

        public List<int> NotificationCategoryIds { get; set; }

        public DateTime? ScheduledDate { get; set; }

        public int? NotificationReceiptId { get; set; }

        public string Role { get; set; }
    }
}
