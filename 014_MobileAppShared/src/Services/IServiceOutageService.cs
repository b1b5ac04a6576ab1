/*
 * Declares an internal contract for checking service outages, describing notice and auto/manual
 * outages as text, and reading cached outage records.
 */
using MobileApp.Shared.Controllers;
using CYVETO.Api.PublicInterface.Models;

using System.Collections.Generic;

namespace MobileApp.Shared.Services
{
    interface IServiceOutageService
    {
        void CheckServiceOutages();

        string GetNoticeOutageDescription();

        string GetAutoManualOutageDescription();

        IEnumerable<ServiceOutage> GetServiceOutagesFromCache();
    }
}
