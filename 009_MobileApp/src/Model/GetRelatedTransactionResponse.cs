/*
 * Wraps a related-transactions reply: StatusCode, Status and Message, a list of
 * RemainItemsResponseData, and a verification flag. The three text setters store null as
 * string.Empty over fields initialised empty, so those getters never return null. The list and the
 * flag are unguarded: ResponseData is null until assigned, and the flag defaults to false.
 */
using System.Collections.Generic;

namespace MobileApp.Model
{
    public class GetRelatedTransactionResponse
    {
        #region Properties

        public string StatusCode
        {
            get { return _StatusCode; }

            set 
            {
                // Null maps to string.Empty; any non-null value is kept unchanged.
                if (value == null)
                {
                    _StatusCode = string.Empty;
                    return;
                }

                _StatusCode = value; 
            }
        }

        public string Status
        {
            get { return _Status; }

            set 
            {
                if (value == null)
                {
                    _Status = string.Empty;
                    return;
                }

                _Status = value; 
            }
        }

        public string Message
        {
            get { return _Message; }

            set 
            {
                if (value == null)
                {
                    _Message = string.Empty;
                    return;
                }

                _Message = value;
            }
        }

        /// <summary>
        /// Null until set; an empty list and a missing list are different states to callers.
        /// </summary>
        public List<RemainItemsResponseData> ResponseData { get; set; }

        /// <summary>
        /// Defaults to false, so an unset value reads as not verified.
        /// </summary>
        public bool IsUserVerfied { get; set; }

        #endregion

        #region Local Variables

        private string _Status = string.Empty;

        private string _StatusCode = string.Empty;

        private string _Message = string.Empty;

        #endregion
    }
}
