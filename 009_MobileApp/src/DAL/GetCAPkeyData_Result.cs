/*
 * Row of sequenced key data: an optional request id, a required sequence number, the data string
 * and a block status code.
 */
namespace MobileApp.DAL
{
    using System;
    
    public partial class GetCAPkeyData_Result
    {
        public Nullable<long> CapkeyRequestID { get; set; }
        public int CapkeySeqNumber { get; set; }
        public string CapkeyData { get; set; }
        public string BlockStatusCode { get; set; }
    }
}
