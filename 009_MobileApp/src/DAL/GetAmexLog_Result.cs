/*
 * Log row with a process name, merchant id, text transaction id in TracsactionId and an optional
 * creation time.
 */
namespace MobileApp.DAL
{
    using System;
    
    public partial class GetAmexLog_Result
    {
        public string AmexProcessName { get; set; }
        public string MerchantId { get; set; }
        public string TracsactionId { get; set; }
        public Nullable<System.DateTime> CreatedDate { get; set; }
    }
}
