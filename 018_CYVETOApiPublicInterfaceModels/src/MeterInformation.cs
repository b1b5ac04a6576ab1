/*
 * Summarises metering for an account: metered flag, Collections flag, property count,
 * billing-cycle flag, the meters list, and whether a company read is allowed on move-out.
 */
using System.Collections.Generic;

namespace CYVETO.Api.PublicInterface.Models
{
    public class MeterInformation
    {
        public bool IsMetered { get; set; }
        public bool Collections { get; set; }
        public int PropertyCount { get; set; }
        public bool IsOutsideBillingCycle { get; set; }
        public IList<WaterMeter> Meters { get; set; }
        public bool AllowCompanyReadOnMoveOut { get; set; }
    }
}
