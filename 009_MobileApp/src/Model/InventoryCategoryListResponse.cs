/*
 * Wraps a category-list reply: Status, StatusCode and Message, plus a list of InventoryCategory.
 * Each text setter turns null into string.Empty over fields initialised empty, so none of the
 * three getters returns null. ResponseData is unguarded and null until assigned, so callers must
 * check it before iterating.
 */
using System.Collections.Generic;

namespace MobileApp.Model
{
    public class InventoryCategoryListResponse
    {
        #region Properties

        public string Status
        {
            get { return _Status; }

            set
            {
                // Null is stored as string.Empty; any other value is kept, so an empty string and
                // null read back the same.
                if (value == null)
                {
                    _Status = string.Empty;
                    return;
                }

                _Status = value;
            }
        }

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
        /// Null until set; each InventoryCategory inside keeps a non-null Category name.
        /// </summary>
        public List<InventoryCategory> ResponseData { get; set; }

        #endregion

        #region Local Variables

        private string _Status = string.Empty;

        private string _StatusCode = string.Empty;

        private string _Message = string.Empty;

        #endregion
    }
}
