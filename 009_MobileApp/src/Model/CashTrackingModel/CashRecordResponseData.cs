/*
 * Holds a cash record as returned for display, with the denominations given as string lists
 * instead of one flag per bill or coin.
 */
using System.Collections.Generic;
using WCFParadigmGateway.Utility;

namespace MobileApp.Model.CashTrackingModel
{
    public class CashRecordResponseData
    {
        public int CashRecordId { get; set; }
        public int CT_UserId { get; set; }
        public bool IsCashOut { get; set; }
        public double? CashInAmount { get; set; }
        public double? CashOutAmount { get; set; }
        public string Reason { get; set; }
        /// <summary>
        /// Bills and Coins have no initializer, so they are null until assigned and need a check
        /// before iterating.
        /// </summary>
        public List<string> Bills { get; set; }
        public List<string> Coins { get; set; }
        public bool isEmployeeAllowedToCashDrawer { get; set; }
        public bool isEmployeeAllowedToCashInOut { get; set; }
        public bool isPastCount { get; set; }
        public bool isActive { get; set; }
        public bool isDeleted { get; set; }
        public string CreatedDate { get; set; }
        public int? CreatedBy { get; set; }
        public string ModifiedDate { get; set; }
        public bool isRegisterNew { get; set; }
        public int? ParentUserId { get; set; }
    }
}
