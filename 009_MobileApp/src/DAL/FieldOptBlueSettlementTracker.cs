/*
 * Plain record pairing a long tracker key with a long transaction id and an optional creation
 * timestamp.
 */
namespace MobileApp.DAL
{
    using System;
    
    public partial class FieldOptBlueSettlementTracker
    {
        public long TrackerID { get; set; }
        public long TransactionID { get; set; }
        public Nullable<System.DateTime> CreatedOn { get; set; }
    }
}
