/*
 * Wraps a service reply carrying many cash records, each in the request type, under RecordResponse
 * rather than ResponseData.
 */
using System.Collections.Generic;

namespace MobileApp.Model.CashTrackingModel
{
    public class CashRecordResponseList
    {
        public string Message { get; set; }
        public string StatusCode { get; set; }
        public string Status { get; set; }
        public List<CashRecordRequest> RecordResponse { get; set; }
    }
}
