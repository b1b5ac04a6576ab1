/*
 * Holds a date or date range as strings from the payload and parses them into nullable DateTime
 * values with invariant culture, so the device locale does not affect parsing.
 */
using MobileApp.Common.Enums;
using MobileApp.DataObjects.Helper;
using MobileApp.Logic;
using MobileApp.Specific.Logic.ObvaDex;
using MobileApp.Ui.Helper;
using Newtonsoft.Json;
using System;
using System.Globalization;

namespace MobileApp.Common.ApiContainer
{
    public class DataContentDate
    {
        #region Properties
        [JsonProperty("DateId")]
        public int DateId { get; set; }

        [JsonProperty("di_sd")]
        public string Value { get; set; }
        [JsonProperty("di_ed")]
        public string ValueEnd { get; set; }

        [JsonProperty("di_sdt")]
        public string ValueDateTime { get; set; }
        [JsonProperty("di_edt")]
        public string ValueEndDateTime { get; set; }
        /// <summary>
        /// Prefers the full "dd.MM.yyyy HH:mm:ss" string and falls back to the date-only
        /// "dd.MM.yyyy" value, which gives midnight; it returns null when both are empty.
        /// </summary>
        [JsonIgnore]
        public System.DateTime? ValueDateTimeParsed
        {
            get
            {
                try
                {
                    if (!string.IsNullOrEmpty(ValueDateTime))
                    {
                        // A malformed ValueDateTime is caught and yields null; it does not fall
                        // back to Value.
                        return DateTime.ParseExact(ValueDateTime, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                    }
                    else if (!string.IsNullOrEmpty(Value))
                    {
                        return DateTime.ParseExact(Value, "dd.MM.yyyy", CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        return null;
                    }
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Same order and rules as ValueDateTimeParsed, applied to ValueEndDateTime and then
        /// ValueEnd.
        /// </summary>
        [JsonIgnore]
        public System.DateTime? ValueEndDateTimeParsed
        {
            get
            {
                try
                {
                    if (!string.IsNullOrEmpty(ValueEndDateTime))
                    {
                        return DateTime.ParseExact(ValueEndDateTime, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                    }
                    else if (!string.IsNullOrEmpty(ValueEnd))
                    {
                        return DateTime.ParseExact(ValueEnd, "dd.MM.yyyy", CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        return null;
                    }
                }
                catch
                {
                    return null;
                }
            }
        }
        #endregion
    }
}
