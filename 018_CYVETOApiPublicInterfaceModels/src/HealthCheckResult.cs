/*
 * One health check outcome through IHealthCheck: identifier, status, message, an optional
 * exception, whether the service is critical, and extra data of any type.
 */
using CYVETO.Api.PublicInterface.Interfaces;
using System;

namespace CYVETO.Api.PublicInterface.Models
{
    public class HealthCheckResult : IHealthCheck
    {
        public string Identifier { get; set; }
        public HealthCheckStatus Status { get; set; }
        public string Message { get; set; }
        public Exception Exception { get; set; }
        public bool IsCriticalService { get; set; }
        public object AdditionalData { get; set; }
    }
}
