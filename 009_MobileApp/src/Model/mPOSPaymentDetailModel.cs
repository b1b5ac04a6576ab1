/*
 * Returns payment details with status text, nesting the PaymentDetail list one level down inside
 * MobilePaymentDetailTipResponse.
 */
using System.Collections.Generic;
using System.Web;

namespace MobileApp.Model
{
    public class MobilePaymentDetailResponse
    {
        /// <summary>
        /// Null status strings are stored as empty strings.
        /// </summary>
        public string Status { get { return _Status; } set { if (value == null) { _Status = string.Empty; } else { _Status = value; } } }
        public string StatusCode { get { return _StatusCode; } set { if (value == null) { _StatusCode = string.Empty; } else { _StatusCode = value; } } }
        public string Message { get { return _Message; } set { if (value == null) { _Message = string.Empty; } else { _Message = value; } } }
        /// <summary>
        /// Readers go through ResponseData.PaymentDetails, and either level can be null because
        /// neither is initialized.
        /// </summary>
        public MobilePaymentDetailTipResponse ResponseData { get; set; }


        private string _Status = string.Empty;
        private string _StatusCode = string.Empty;
        private string _Message = string.Empty;
    }

    public class MobilePaymentDetailTipResponse
    {
        public List<PaymentDetail> PaymentDetails { get; set; }
    }
}
