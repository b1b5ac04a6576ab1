/*
 * Response with the items a caller can choose from: linkable pages, notification receipts and
 * roles, each an id and display text. It inherits warning and error lists from ResponseBase.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MobileApp.DataObjects.Helper
{
    public class AvailableLinkablePagesResponse : ResponseBase
    {
        /// <summary>
        /// Each list starts empty, so a response missing one of these keys yields an empty list
        /// instead of null.
        /// </summary>
        [JsonProperty("aps")]
        public IList<AvailableLinkablePage> AvailablePages { get; set; } = new List<AvailableLinkablePage>();

        [JsonProperty("anr")]
        public IList<AvailableNotificationReceipt> AvailableNotificationReceipts { get; set; } = new List<AvailableNotificationReceipt>();

        [JsonProperty("ars")]
        public IList<AvailableRole> AvailableRoles { get; set; } = new List<AvailableRole>();
    }

    public class AvailableLinkablePage
    {
        [JsonProperty("eid")]
        public int ElementId { get; set; }

        [JsonProperty("et")]
        public string ElementText { get; set; }
    }

    /// <summary>
    /// Uses the same keys "rid" and "rt" as AvailableRole, but the id here is an int.
    /// </summary>
    public class AvailableNotificationReceipt
    {
        [JsonProperty("rid")]
        public int ReceiptId { get; set; }

        [JsonProperty("rt")]
        public string ReceiptText { get; set; }
    }

    /// <summary>
    /// RoleId is a string, unlike the int id of AvailableNotificationReceipt.
    /// </summary>
    public class AvailableRole
    {
        [JsonProperty("rid")]
        public string RoleId { get; set; }

        [JsonProperty("rt")]
        public string RoleText { get; set; }
    }
}
