/*
 * Holds only the status triple of a tip information reply, and each setter stores an empty string
 * in place of null.
 */
using System.Web;

namespace MobileApp.Model
{
    public class TipInformationResponseData
    {

        public string Status
        {
            get { return _Status; }
            set { _Status = value ?? string.Empty; }
        }

        /// <summary>
        /// The backing fields come after their properties but start as empty strings, so the
        /// getters return empty before any assignment.
        /// </summary>
        private string _Status = string.Empty;

        public string StatusCode
        {
            get { return _StatusCode; }
            set { _StatusCode = value ?? string.Empty; }
        }

        private string _StatusCode = string.Empty;

        public string Message
        {
            get { return _Message; }
            set { _Message = value ?? string.Empty; }
        }

        private string _Message = string.Empty;
    }
}
