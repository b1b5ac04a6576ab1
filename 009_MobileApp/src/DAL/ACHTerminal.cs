/*
 * Holds paired terminal identifier and ident values for a user's ACH setup, with a nullable ACH
 * flag, a timestamp and a virtual link to the owning User.
 */
namespace MobileApp.DAL
{
    using System;

    public class ACHTerminal
    {
        public long ID { get; set; }
        public Nullable<int> UserID { get; set; }
        public string WebTID { get; set; }
        public string WebTIDIdent { get; set; }
        public string PPDTID { get; set; }
        public string PPDTIDIdent { get; set; }
        public string CCDTID { get; set; }
        public string CCDTIDIdent { get; set; }
        public string TELTID { get; set; }
        public string TELTIDIdent { get; set; }
        public Nullable<bool> IsACH { get; set; }
        public Nullable<System.DateTime> DateTimeStamp { get; set; }

        public virtual User User { get; set; }
    }
}
