/*
 * Wraps one page of inventory items: Status, StatusCode and Message, paging counters, and a list
 * of InventoryItemDetailDataResponse. The text setters map null to string.Empty over
 * empty-initialised fields, so those three getters never return null. PacketCount, RowCount and
 * IsDataLeft default to 0, 0 and false, and ResponseData is null until it is assigned.
 */
using System.Collections.Generic;

namespace MobileApp.Model
{
    public class InventoryItemDataResponse
    {
        #region Properties


        public string Status
        {
            get { return _Status; }

            set
            {
                // Null becomes string.Empty; other input is kept as given.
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
        /// Plain counters with no range checks; IsDataLeft is set independently of them and is not
        /// derived here.
        /// </summary>
        public int PacketCount { get; set; }

        public int RowCount { get; set; }

        public bool IsDataLeft { get; set; }

        /// <summary>
        /// Null until assigned; every item inside carries its own null-free text fields.
        /// </summary>
        public List<InventoryItemDetailDataResponse> ResponseData { get; set; }

        #endregion

        #region Local Variables

        private string _Status = string.Empty;

        private string _StatusCode = string.Empty;

        private string _Message = string.Empty;

        #endregion
    }
}
