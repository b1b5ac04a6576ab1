using System;
using System.Globalization;
using MobileApp.Shared;
using MobileApp.Shared.ViewModels;
using Xunit;

namespace Cyveto.Tests
{
    /// <summary>
    /// CYV-24: the About page's build date and version.
    /// </summary>
    public class AboutTests
    {
        public AboutTests() => TestApp.Start();

        [Fact]
        public void CYV_24_About_shows_the_build_date_and_a_version_counted_from_it()
        {
            var about = new AboutViewModel();

            var built = DateTime.ParseExact(about.BuildDate, "dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture);

            Assert.InRange(built, DateTime.Now.AddDays(-30), DateTime.Now.AddMinutes(1));
            Assert.Equal($"{Settings.Common.Version}.{(built.Date - new DateTime(2019, 1, 1)).TotalDays:0000}", about.Version);
        }
    }
}
