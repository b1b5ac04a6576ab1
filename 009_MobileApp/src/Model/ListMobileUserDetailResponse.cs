/*
 * Wraps a list of mobile user detail records with status text; the three string properties turn
 * null into an empty string, so only ResponseData can be null.
 */
using System.Collections.Generic;
using System.Web;

namespace MobileApp.Model
{
    public class ListMobileUserDetailResponse
    {
        public string Status { get { return _Status; } set { if (value == null) { _Status = string.Empty; } else { _Status = value; } } }
        public string StatusCode { get { return _StatusCode; } set { if (value == null) { _StatusCode = string.Empty; } else { _StatusCode = value; } } }
        public string Message { get { return _Message; } set { if (value == null) { _Message = string.Empty; } else { _Message = value; } } }

        /// <summary>
        /// When unset, ResponseData stays null rather than becoming an empty list.
        /// </summary>
        public List<MobileUserDetailsResponse> ResponseData { get; set; }

        private string _Status = string.Empty;
        private string _StatusCode = string.Empty;
        private string _Message = string.Empty;
    }
}
