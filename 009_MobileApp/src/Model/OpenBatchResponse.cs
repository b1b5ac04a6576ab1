/*
 * OpenBatchResponse returns OpenBatchTransactionDetailsModel rows, each carrying batch totals and
 * a TerminalID, with status text; its string properties are plain and may be null.
 */
using System.Collections.Generic;
using System.Web;

namespace MobileApp.Model
{
    public class OpenBatchResponse
    {
        public string Message { get; set; }
        public string StatusCode { get; set; }
        public string Status { get; set; }
        public List<OpenBatchTransactionDetailsModel> ResponseData { get; set; }
    }

    public class OpenBatchTransactionDetailsModel
    {
        public long? RowNum { get; set; }
        /// <summary>
        /// Most numeric fields are nullable, but TotalUnEnteredTipCount is a plain int that reads 0
        /// when absent. AVGTransaction is a decimal, while the other amounts are doubles, and it is
        /// stored as given rather than computed from them.
        /// </summary>
        public double? SortCol { get; set; }
        public double? SumOfAmount { get; set; }
        public decimal? AVGTransaction { get; set; }
        public int? NoOfTransaction { get; set; }
        public double? ReturnAmount { get; set; }
        public double? NetAmount { get; set; }
        public string TerminalID { get; set; }
        public int? TotalCount { get; set; }
        public int TotalUnEnteredTipCount { get; set; }
    }
}
