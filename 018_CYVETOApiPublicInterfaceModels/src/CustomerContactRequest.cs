/*
 * Records a customer contact event against a schedule. Only EventType is marked Required, and
 * ScheduleId is 0 unless set.
 */
using System.ComponentModel.DataAnnotations;

namespace CYVETO.Api.PublicInterface.Models
{
    public class CustomerContactRequest
    {
        public string User { get; set; }

        public long ScheduleId { get; set; }

        [Required]
        public string EventType { get; set; }

        public string Notes { get; set; }
    }
}
