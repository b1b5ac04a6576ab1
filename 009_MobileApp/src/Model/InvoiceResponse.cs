/*
 * Wraps an invoice reply: status, status code and message, the invoice detail in ResponseData, and
 * a transaction result model. The three strings never read as null because their setters turn null
 * into string.Empty, but ResponseData and TransactionResponseModel stay null when absent.
 */
namespace MobileApp.Model
{ 
    public class InvoiceResponse
    {
        private string _Status = string.Empty;
        public string Status
        {
            get { return _Status; }
            set
            {
                // A null status is stored as string.Empty, so a comparison such as Status == "x"
                // never meets a null on the left.
                if (value == null)
                {
                    _Status = string.Empty;
                    return;
                }
                _Status = value;
            }
        }
        private string _StatusCode = string.Empty;
        public string StatusCode
        {
            get { return _StatusCode; }
            set
            {
                if (value == null)
                {
                    _StatusCode = string.Empty;
                    return;
                }
                _StatusCode = value;
            }
        }
        private string _Message = string.Empty;
        public string Message
        {
            get { return _Message; }
            set
            {
                // A missing message therefore reads as an empty string, so showing it needs no
                // null check.
                if (value == null)
                {
                    _Message = string.Empty;
                    return;
                }
                _Message = value;
            }
        }
        /// <summary>
        /// ResponseData has no default; check it for null before reading invoice fields, as a
        /// failed reply may carry no detail.
        /// </summary>
        public InvoiceInfoResponse ResponseData { get; set; }
        public TransactionResponseModel TransactionResponseModel { get; set; }
    }
}
