/*
 * DeleteDiscountResponse carries a discount's id, name, type, audit fields, value and dollar flag.
 * DeleteDiscountResponseModel wraps it with status text whose setters turn null into empty.
 * DiscountRequest carries a discount id, name, value, flags and acting user.
 */
using System;

namespace MobileApp.Model
{
    public class DeleteDiscountResponse
    {
        public bool IsDelete { get; set; }
        public int DiscountID { get; set; }

        public string DiscountName { get; set; }
        public string MerchantID { get; set; }
        /// <summary>
        /// Nullable&lt;int&gt; is the same type as int?, so TypeID, CreatedBy and ModifiedBy may be
        /// null while DiscountID may not.
        /// </summary>
        public Nullable<int> TypeID { get; set; }
        public string Type { get; set; }
        public bool? IsActive { get; set; }
        public Nullable<int> CreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }

        public string ModifiedDate { get; set; }

        public decimal Value { get; set; }

        /// <summary>
        /// IsDollar is bool? here but plain bool in DiscountRequest, so copying across needs a
        /// value for null; GetValueOrDefault, for example, gives false.
        /// </summary>
        public bool? IsDollar { get; set; }
    }

    public class DeleteDiscountResponseModel
    {
        /// <summary>
        /// Assigning null reads back as empty text, matching AddPhoneNumberResponse and
        /// CardReceiptResponse.
        /// </summary>
        public string Status
        {
            get
            {
                return _Status;
            }
            set
            {
                if (value == null)
                    _Status = string.Empty;
                else
                    _Status = value;

            }
        }
        public string StatusCode
        {
            get
            {
                return _StatusCode;
            }
            set
            {
                if (value == null)
                    _StatusCode = string.Empty;
                else
                    _StatusCode = value;

            }
        }
        public string Message
        {
            get
            {
                return _Message;
            }
            set
            {
                if (value == null)
                    _Message = string.Empty;
                else
                    _Message = value;

            }
        }
        public DeleteDiscountResponse ResponseData { get; set; }

        #region PRODUCTION VARIABLE
        private string _Status = string.Empty;
        private string _StatusCode = string.Empty;
        private string _Message = string.Empty;
        #endregion
    }

    public class DiscountRequest
    {
        public int DiscountID { get; set; }
        public string Discount { get; set; }
        /// <summary>
        /// Value is decimal, so an amount like 0.10 is held exactly; nothing here applies IsDollar
        /// to it.
        /// </summary>
        public decimal Value { get; set; }
        public string MerchantId { get; set; }
        public bool IsActive { get; set; }
        public string LoggedInUserName { get; set; }
        public bool IsDollar { get; set; }
        public int ParentUserId { get; set; }
    }
}
