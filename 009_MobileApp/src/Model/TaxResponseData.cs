/*
 * Payload of a tax details response: the TaxDetail list plus country name and code, user id and an
 * active flag. The scalar properties use backing fields with defaults and map null back to those
 * defaults, so CountryName and CountryCode read as string.Empty, UserId as 0 and Active as false
 * when unset or set to null. The list has no such guard and stays null until assigned.
 */
using System.Collections.Generic;

namespace MobileApp.Model
{
    public class TaxResponseData
    {
        public List<TaxDetail> TaxDetail { get; set; }
        string _CountryName = string.Empty;
        string _CountryCode = string.Empty;
        int? _UserId = 0;
        bool? _Active = false;
        
        public string CountryName
        {
            get
            {
                return _CountryName;
            }
            set
            {
                if (value == null)
                {
                    _CountryName = string.Empty;
                }
                else
                {
                    _CountryName = value;
                }
            }
        }
        
        public string CountryCode
        {
            get
            {
                return _CountryCode;
            }
            set
            {
                if (value == null)
                {
                    _CountryCode = string.Empty;
                }
                else
                {
                    _CountryCode = value;
                }
            }
        }
        
        /// <summary>
        /// Nullable in type but never null here: a null assignment stores 0, so 0 means either
        /// unset or explicitly null.
        /// </summary>
        public int? UserId
        {
            get
            {
                return _UserId;
            }
            set
            {
                if (!value.HasValue)
                {
                    _UserId = 0;
                }
                else
                {
                    _UserId = value;
                }
            }
        }
        
        public bool? Active
        {
            get
            {
                return _Active;
            }
            set
            {
                // Null maps to false, so Active only ever reads back true or false and a caller
                // cannot tell an unset flag from an explicit false.
                if (!value.HasValue)
                {
                    _Active = false;
                }
                else
                {
                    _Active = value;
                }
            }
        }
    }
}
