/*
 * Reads service outage records from a file cache and turns them into banner headlines.
 * CheckServiceOutages asks CoreController to fetch outages under a shared cache key, and both
 * description methods read back whatever that key holds, so they return empty text until a fetch
 * has stored something. Each description method swallows any exception and falls back to an empty
 * string.
 */
using MobileApp.Shared.Controllers;
using MobileApp.Shared.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVETO.Api.PublicInterface.Models;
using CYVETO.Api.PublicInterface.Models.Enums;

namespace MobileApp.Shared.Services
{
    public class ServiceOutageService : IServiceOutageService
    {
        /// <summary>
        /// The fetch and the cache read must use the same key, or the reads will not see what the
        /// fetch stored.
        /// </summary>
        private static string cacheKey = "ServiceOutages";

        /// <summary>
        /// Because this is async void, callers cannot await it, so the cache may still hold old or
        /// no data right after it returns.
        /// </summary>
        public async void CheckServiceOutages()
        {
            // Calling this will automatically store the result in the cache
            await CoreController.GetServiceOutages(cacheKey);
        }

        public IEnumerable<ServiceOutage> GetServiceOutagesFromCache()
        {
            var serviceOutages =
                FileCacheHelper.Get<IEnumerable<ServiceOutage>>(cacheKey);
            return serviceOutages;
        }

        public string GetNoticeOutageDescription()
        {
            string title = "";

            try
            {
                var serviceOutages = GetServiceOutagesFromCache();

                if (serviceOutages != null)
                {
                    // Only the first notification-type outage is used, and any later ones are
                    // ignored.
                    var noticeOutage =
                        serviceOutages.Where(s => s.OutageType == ServiceOutageType.Notification)
                            .FirstOrDefault();

                    if (noticeOutage != null)
                    {
                        title = noticeOutage.Headline;
                    }

                }
            }
            catch (Exception)
            {
            }

            return title;
        }

        public string GetAutoManualOutageDescription()
        {
            string title = "";

            try
            {
                var serviceOutages = GetServiceOutagesFromCache();

                if (serviceOutages != null)
                {
                    // A manual outage takes priority over every automatic one, whatever its dates.
                    var manualOutage =
                        serviceOutages.Where(s => s.OutageType == ServiceOutageType.Manual)
                            .FirstOrDefault();

                    if (manualOutage != null)
                    {
                        title = manualOutage.Headline;
                    }
                    else
                    {
                        // A one-off auto outage is active between its full From and To timestamps,
                        // inclusive. A daily one is active only on dates from EffectiveFrom up to,
                        // but not including, EffectiveTo's date, and only strictly between the two
                        // times of day. For example, day 1 02:00 to day 5 04:00 covers 02:00–04:00
                        // on days 1 through 4.
                        var autoOutage =
                            serviceOutages.Where(s => s.OutageType == ServiceOutageType.Auto 
                                && (s.RepeatDaily == false && DateTime.Now >= s.EffectiveFrom && DateTime.Now <= s.EffectiveTo
                                    || (s.RepeatDaily == true 
                                        && DateTime.Now.Date >= s.EffectiveFrom.Date && DateTime.Now.Date < s.EffectiveTo.Date 
                                        && DateTime.Now.TimeOfDay > s.EffectiveFrom.TimeOfDay && DateTime.Now.TimeOfDay < s.EffectiveTo.TimeOfDay)))
                                .FirstOrDefault();

                        if (autoOutage != null)
                        {
                            title = autoOutage.Headline;
                        }
                    }
                         
                 }
            }
            catch (Exception)
            {
            }

            // Headline itself may be null, so it is coalesced back to an empty string.
            return title ?? "";
        }
    }
}
