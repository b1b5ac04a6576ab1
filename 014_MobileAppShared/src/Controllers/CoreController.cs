/*
 * Fetches service-outage data and checks whether the API can be reached, keeping two static fields
 * for other code to read. Outage lists come from a file cache first, and from the API only when
 * the cache has nothing fresh, the device is online and dummy data is off.
 */
using MobileApp.Shared.Helpers;
using CYVETO.Api.ApiClient;
using CYVETO.Api.PublicInterface.Models;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using MobileApp.Shared.Common.Helpers;
using Newtonsoft.Json;

namespace MobileApp.Shared.Controllers
{
    public static class CoreController
    {
        public static async Task<IEnumerable<ServiceOutage>> GetServiceOutages(string cacheKey)
        {
            // A cached list younger than FetchPeriodMins_Outages minutes is returned without a
            // network call; null means the entry is missing or expired.
            var serviceOutages = FileCacheHelper.Get<IEnumerable<ServiceOutage>>(cacheKey, TimeSpan.FromMinutes(Settings.Api.FetchPeriodMins_Outages));
            if (serviceOutages == null)
            {
                if (CommonHelper.HasConnectivity && !Settings.Common.UseDummyData)
                {
                    var client = CommonHelper.GetApiClient();
                    var endpoint = $"api/v1/Core/ServiceAvailability?company=" + Settings.CompanyNameForApi;
                    try
                    {
                        serviceOutages = await client.Get<IEnumerable<ServiceOutage>>(endpoint, 7);
                        FileCacheHelper.Set(cacheKey, serviceOutages);
                        lastOutagesFetch = DateTime.Now;
                    }
                    catch (HttpRequestException ex)
                    {
                        // Only an HttpRequestException whose message is exactly "Timeout" clears
                        // wasApiReached; for every failure the method returns null.
                        if (ex.Message == "Timeout")
                        {
                            wasApiReached = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Logger?.Warn("Failed to get service outage info from API : " + ex.Message);
                    }
                }
            }
            return serviceOutages;
        }

        /// <summary>
        /// Returns (true, null) when the Ping call succeeds; otherwise it returns false with a
        /// short reason that tells being offline apart from a failed request.
        /// </summary>
        public static async Task<Tuple<bool, string>> CanReachApi()
        {
            if(CommonHelper.HasConnectivity)
            {
                var client = CommonHelper.GetApiClient();
                var endpoint = $"api/v1/Core/Ping";

                try
                {
                    await client.Get<string>(endpoint, 10);
                    return new Tuple<bool, string>(true, null);
                }
                catch (Exception)
                {
                    return new Tuple<bool, string>(false, "can't reach the api");
                }
            }
            return new Tuple<bool, string>(false, "no connectivity");
        }

        /// <summary>
        /// Set only after a successful outage fetch; default(DateTime) means no fetch has happened
        /// yet.
        /// </summary>
        public static DateTime lastOutagesFetch = default(DateTime);
        public static bool wasApiReached = true;
    }
}
