/*
 * Holds a status and status code in private auto-properties with no initial value, so both read
 * null before any set and read empty after null is assigned.
 */
using System.Web;

namespace MobileApp.Model
{
    public class TransactionInfoStatus
    {
        private string _Status { get; set; }

        private string _StatusCode { get; set; }

        public string Status
        {
            get { return _Status; }
            set { _Status = value ?? string.Empty; }
        }


        public string StatusCode
        {
            get { return _StatusCode; }
            set { _StatusCode = value ?? string.Empty; }
        }
    }
}
