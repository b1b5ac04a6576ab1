/*
 * Tip adjustment request holding a single receipt number and tip amount alongside a receipt number
 * list and a string-to-string tip map, plus user, sub-user, paging and flag fields.
 */
using System.Collections.Generic;

namespace MobileApp.Model
{
    public class TipAdjustmentInRestaurant
    {
        public string ReceiptNumber { get; set; }

        public double TipAmount { get; set; }

        /// <summary>
        /// App nmae
        /// </summary>
        public string AppName { get; set; }

        /// <summary>
        /// Extra : DeviceType
        /// </summary>
        public string DeviceType { get; set; }

        /// <summary>
        /// Extra : LoggedInUserName
        /// </summary>
        public string LoggedInUserName { get; set; }
        public int ParentUserId { get; set; }
        /// <summary>
        /// User Id
        /// </summary>
        public int UserId { get; set; }
        public List<string> ReceiptNumbers { get; set; }
        public int SubUserId { get; set; }

        public bool IsAllTips { get; set; }
        public bool IsPageSetUp { get; set; }
        public int RowCount { get; set; }
        public int PacketCount { get; set; }
        /// <summary>
        /// Keys and values are both strings, so tip amounts in this map are text, unlike the double
        /// TipAmount; the dictionary is null until assigned.
        /// </summary>
        public Dictionary<string, string> ReceiptTipAmounts { get; set; }
        public bool IsZeroAmountTipSet { get; set; }

        public bool IsSubUser { get; set; }
    }
}
