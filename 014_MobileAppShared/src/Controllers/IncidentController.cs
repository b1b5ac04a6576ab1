/*
 * Supplies the incident list and its count, caching the list on file and the count in static
 * fields. GetIncidentCount refetches only when the last fetch is older than
 * FetchPeriodMins_Incidents minutes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MobileApp.Shared.Common.Helpers;
using MobileApp.Shared.Helpers;
using CYVETO.Api.ApiClient;
using CYVETO.Api.PublicInterface.Models;

namespace MobileApp.Shared.Controllers
{
    public static class IncidentController
    {
        public static async Task<int> GetIncidentCount()
        {
            // prevent accidental calling of this method from UI thread
            AsyncHelper.AssertIsOnBackgroundThread("GetIncidentCount");

            // Example: with a 15-minute period and a last fetch at 10:00, a call at 10:20 compares
            // 10:00 < 10:05 and refetches; default(DateTime) makes the first call always refetch.
            if (lastIncidentsFetch < DateTime.Now.AddMinutes(Settings.Api.FetchPeriodMins_Incidents * -1))
            {
                var incidents = await GetIncidents();
                lastIncidentsFetch = DateTime.Now;
                incidentCount = incidents.Count;
            }

            return incidentCount;
        }

        public static async Task<IList<Incident>> GetIncidents()
        {
            var incidentsData = FileCacheHelper.Get<IEnumerable<Incident>>(cacheKey, TimeSpan.FromMinutes(Settings.Api.FetchPeriodMins_Incidents));
            if (incidentsData != null) {
                return incidentsData.ToList();
            }

            // On a cache miss, only NoConnectivityException is handled here; other errors reach
            // the caller.
            try
            {
                var client = CommonHelper.GetApiClient();
                
                var incidents = await client.Get<IEnumerable<Incident>>("api/v1/Info/Incidents?company=" + Settings.CompanyNameForApi);
                FileCacheHelper.Set(cacheKey, incidents);

                lastIncidentsFetch = DateTime.Now;
                incidentCount = incidents.ToList().Count;

                return incidents.ToList();
            }
            catch (NoConnectivityException)
            {
                // No internet connectivity, return an empty list
                lastIncidentsFetch = DateTime.Now;
                // The fetch time is stamped even when offline, so the count stays 0 until the
                // period passes.
                incidentCount = 0;
                return new List<Incident>();
            }
        }

        public static DateTime lastIncidentsFetch = default(DateTime);
        private static int incidentCount = 0;
        /// <summary>
        /// File cache key shared by the Get and Set calls above.
        /// </summary>
        private static string cacheKey = "IncidentsData";
    }
}
