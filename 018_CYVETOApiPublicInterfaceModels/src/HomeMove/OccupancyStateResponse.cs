/*
 * Occupancy state of a property. It has an optional stop reason, no-action-period expiry and
 * outage window, plus a flag for whether that expiry includes the outage.
 */
using System;
using CYVETO.Api.PublicInterface.Models.HomeMove.Enums;

namespace CYVETO.Api.PublicInterface.Models.HomeMove
{
    public class OccupancyStateResponse
    {
        public OccupancyState State { get; set; }

        public StopProcessReason? StopProcessReason { get; set; }

        public DateTime? NoActionPeriodExpiry { get; set; }

        public DateTime? OutageFrom { get; set; }

        public DateTime? OutageTo { get; set; }

        public bool NoActionPeriodExpiryIncludesOutage { get; set; }
    }
}
