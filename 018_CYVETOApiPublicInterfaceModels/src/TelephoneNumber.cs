/*
 * Phone number split into a dialing code and a number, each required and digits only, with
 * primary, SMS and type fields.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using CYVETO.Api.PublicInterface.CustomDataAnnotations;

namespace CYVETO.Api.PublicInterface.Models
{
    public class TelephoneNumber
    {
        /// <summary>
        /// Code allows at most 6 characters and Number at most 8.
        /// </summary>
        [Required]
        [NumericOnly("Dialing code can only contain digits")]
        [MaxLength(6)]
        public string Code { get; set; }

        [Required]
        [MaxLength(8), NumericOnly("Number can only contain digits")]
        public string Number { get; set; }

        public bool IsPrimary { get; set; }

        public bool IsSms { get; set; }

        public string Type { get; set; }

        /// <summary>
        /// Joins the parts with one space, so code '01234' and number '567890' give '01234 567890'.
        /// JsonIgnore keeps this property and IsEmpty out of JSON.
        /// </summary>
        [JsonIgnore]
        public string FullNumber => Code + " " + Number;

        /// <summary>
        /// True only when both parts are null or whitespace.
        /// </summary>
        [JsonIgnore]
        public bool IsEmpty => string.IsNullOrWhiteSpace(Code) && string.IsNullOrWhiteSpace(Number);
    }
}
