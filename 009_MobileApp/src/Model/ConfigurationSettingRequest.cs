/*
 * Settings sent for a user: feedback, invoice number, tip and rounding, syncing, retail and stock
 * alert flags, with user names and a parent user id. Every bool reads false when left unset.
 */
namespace MobileApp.Model
{
    public class ConfigurationSettingRequest
    {
        public bool IsEnableFeedback { get; set; }
        public bool IsEnableInvoiceNumber { get; set; }
        public bool IsCollectTip { get; set; }
        public bool IsRoundedTip { get; set; }
        public bool IsSyncing { get; set; }
        public string UserName { get; set; }
        public string LoggedInUserName { get; set; }
        public bool IsRetail { get; set; }
        public bool IsStockAlertEOD { get; set; }
        public int ParentUserId { get; set; }
    }
}
