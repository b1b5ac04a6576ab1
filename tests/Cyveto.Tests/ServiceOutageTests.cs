/*
 * Checks how ServiceOutageService sorts cached outages into ones that block sign-in and notices
 * only. Each test puts outages in the file cache under "ServiceOutages" before building the
 * service. The service is then asked for the blocking description and the notice description.
 */
using System;
using System.Collections.Generic;
using CYVETO.Api.PublicInterface.Models;
using CYVETO.Api.PublicInterface.Models.Enums;
using MobileApp.Shared.Helpers;
using MobileApp.Shared.Services;
using Xunit;

namespace Cyveto.Tests
{
    /// <summary>
    /// CYV-22: which outages block sign-in and which only show a notice.
    /// </summary>
    public class ServiceOutageTests
    {
        public ServiceOutageTests()
        {
            TestApp.Start();
            // The cache is cleared for each test, so outages left by an earlier test cannot be
            // read here.
            TestApp.ClearCache();
        }

        static ServiceOutage Outage(ServiceOutageType type, DateTime from, DateTime to, bool daily = false) =>
            new ServiceOutage { Headline = type + " outage", OutageType = type, EffectiveFrom = from, EffectiveTo = to, RepeatDaily = daily };

        /// <summary>
        /// Rows: a manual outage blocks even days after its window. An auto outage blocks only
        /// inside its window, and one that ended yesterday does nothing. A daily repeating auto
        /// outage whose range covers now blocks, and one whose range ended two days ago does
        /// nothing. None of these kinds gives a notice.
        /// </summary>
        public static IEnumerable<object[]> Outages()
        {
            var now = DateTime.Now;
            yield return new object[] { Outage(ServiceOutageType.Manual, now.AddDays(-9), now.AddDays(-8)), "Manual outage", "" };
            yield return new object[] { Outage(ServiceOutageType.Auto, now.AddHours(-1), now.AddHours(1)), "Auto outage", "" };
            yield return new object[] { Outage(ServiceOutageType.Auto, now.AddDays(-2), now.AddDays(-1)), "", "" };
            yield return new object[] { Outage(ServiceOutageType.Auto, now.AddDays(-1).AddMinutes(-1), now.AddDays(1).AddMinutes(1), true), "Auto outage", "" };
            yield return new object[] { Outage(ServiceOutageType.Auto, now.AddDays(-5), now.AddDays(-2), true), "", "" };
        }

        [Theory]
        [MemberData(nameof(Outages))]
        public void Manual_outages_and_auto_ones_inside_their_window_block_sign_in(ServiceOutage outage, string blocking, string notice)
        {
            // The cache is filled before the service is built, so the service reads these outages.
            FileCacheHelper.Set("ServiceOutages", new[] { outage });
            var service = new ServiceOutageService();

            Assert.Equal(blocking, service.GetAutoManualOutageDescription());
            Assert.Equal(notice, service.GetNoticeOutageDescription());
        }

        [Fact]
        public void A_manual_outage_comes_before_an_auto_one()
        {
            var now = DateTime.Now;
            // The manual outage comes second and has a zero-length window, yet it is still
            // reported instead of the auto one.
            FileCacheHelper.Set("ServiceOutages", new[] { Outage(ServiceOutageType.Auto, now.AddHours(-1), now.AddHours(1)), Outage(ServiceOutageType.Manual, now, now) });

            Assert.Equal("Manual outage", new ServiceOutageService().GetAutoManualOutageDescription());
        }
    }
}
