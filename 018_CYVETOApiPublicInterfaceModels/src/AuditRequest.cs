/*
 * Carries one audit entry: the action, its detail, a location and the client identifier.
 */
using System;

namespace CYVETO.Api.PublicInterface.Models
{
    public class AuditRequest
    {
        public string Action { get; set; }
        public string Detail { get; set; }
        public string Location { get; set; }
        public string ClientIdentifier { get; set; }
    }
}
