/*
 * Models a paged invoice list query and its reply. ListInvoiceDetailRequest names the merchant,
 * the filters and two paging counters. ListInvoiceResponse returns status text, invoice rows, the
 * same two counters and an IsDataLeft flag.
 */
using System.Collections.Generic;
using System.Web;

namespace MobileApp.Model
{
    public class ListInvoiceDetailRequest
    {
        public string MerchantId { get; set; }
        public string PaymentStatus { get; set; }
        public string DueDate { get; set; }
        public string InvoiceNumber { get; set; }
        public int RowCount { get; set; }
        public int PacketCount { get; set; }
        public bool IsDraft { get; set; }
        public bool IsSubUser { get; set; }
        public string LoggedInUserName { get; set; }

        public int ParentUserId { get; set; }
    }
        public class ListInvoiceResponse
        {
            /// <summary>
            /// The setters map null to an empty string and the backing fields start empty, so
            /// Status, StatusCode and Message never read as null.
            /// </summary>
            public string Status { get { return _Status; } set { if (value == null) { _Status = string.Empty; } else { _Status = value; } } }
            public string StatusCode { get { return _StatusCode; } set { if (value == null) { _StatusCode = string.Empty; } else { _StatusCode = value; } } }
            public string Message { get { return _Message; } set { if (value == null) { _Message = string.Empty; } else { _Message = value; } } }
            public List<InvoiceDetailResponseData> ResponseData { get; set; }

            public int PacketCount { get; set; }

            public int RowCount { get; set; }
            /// <summary>
            /// IsDataLeft is a plain flag set by whoever builds the response; nothing here derives
            /// it from RowCount or PacketCount.
            /// </summary>
            public bool IsDataLeft { get; set; }
            private string _Status = string.Empty;
            private string _StatusCode = string.Empty;
            private string _Message = string.Empty;
        }
    }
