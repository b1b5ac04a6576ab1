/*
 * Submits a meter read for a meter serial number, with a schedule id, a validation mode and a flag
 * to override warnings.
 */
using System.ComponentModel.DataAnnotations;
using CYVETO.Api.PublicInterface.Interfaces;

namespace CYVETO.Api.PublicInterface.Models
{
    public class MeterReadRequest : IValidateRequest
    {
        [Required]
        public string SerialNumber { get; set; }
        /// <summary>
        /// Range(0, 99999) limits the read to at most five digits and rejects negatives.
        /// </summary>
        [Required]
        [Range(0, 99999)]
        public int MeterRead { get; set; }
        public long ScheduleId { get; set; }
        public ValidationMode ValidationMode { get; set; }
        public bool OverrideWarnings { get; set; }
    }
}
