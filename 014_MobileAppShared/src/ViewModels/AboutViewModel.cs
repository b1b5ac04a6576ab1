/*
 * Builds the text for an about screen: an app version whose last part is a revision worked out
 * from a build date embedded in the assembly, plus API, data-mode, display and network details
 * read from settings and Xamarin.Essentials. Reading BuildDate has a side effect: it sets Revision
 * and raises a change notice for Version, so Version is only accurate after BuildDate has been
 * read. VersionText depends on that order.
 */
using MobileApp.Shared.Controllers;
using MobileApp.Shared.Models;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Settings = MobileApp.Shared.Settings;

namespace MobileApp.Shared.ViewModels
{
    public class AboutViewModel : BindableObject
    {


        /// <summary>
        /// Caches the first computed version string; after it is set, every later read of
        /// VersionText reuses it.
        /// </summary>
        static string versionText;

        public static string VersionText
        {
            get
            {
                if (versionText == null)
                {
                    var modelAbout = new AboutViewModel();
                    // The value is discarded, but reading BuildDate sets Revision; without this
                    // line Version would always end in ".0000".
                    var ignore = modelAbout.BuildDate;
                    versionText = modelAbout.Version;
                }
                return versionText;
            }
        }

        public string Version => Settings.Common.Version + "." + this.Revision;

        public string Revision { get; set; } = "0000";

        public string BuildDate 
        {
            get
            {
                string BuildDateResource = null;
                try
                {
                    // Any failure while listing resources is swallowed, which leaves
                    // BuildDateResource null and makes the getter return "Unknown".
                    var manNames = (Application.Current as App).ExecutingAssembly.GetManifestResourceNames();
                    BuildDateResource = manNames.FirstOrDefault(x => x.Contains("BuildDate.xml"));
                }
                catch { }

                if (BuildDateResource != null)
                {
                    string buildDate = null;
                    // Only the first line of the resource is read. If it does not parse as a date,
                    // that trimmed raw text is returned and Revision keeps its previous value.
                    using (var reader = new StreamReader((Application.Current as App).ExecutingAssembly.GetManifestResourceStream(BuildDateResource)))
                    {
                        buildDate = reader.ReadLine().Trim();

                        // This uses the en-GB culture for this parse only, so
                        // the build date is read day-first.
                        var culture = CultureInfo.CurrentCulture;
                        if (culture.Name != "en-GB")
                        {
                            culture = new CultureInfo("en-GB");
                        }

                        DateTime dtBuildDate;
                        if (DateTime.TryParse(buildDate, culture, DateTimeStyles.None, out dtBuildDate))
                        {
                            buildDate = dtBuildDate.ToString("dd/MM/yyyy HH:mm", culture);
                            // Example: a build dated 1 Jan 2020 is 365 days on, giving Revision
                            // "3650" when built before noon and "3651" after. The last digit comes
                            // from the build time. From 1000 days on it is just the
                            // four-digit day count.
                            var totalDays = Math.Abs((dtBuildDate.Date - new DateTime(2019, 1, 1)).TotalDays);

                            // Example: a build on 1 Jan 2019 at 15:00 gives 0 days, so Revision is
                            // "000" plus "1", that is "0001".
                            if (totalDays < 1000)
                            {
                                Revision = totalDays.ToString("000") + (dtBuildDate.Hour < 12 ? "0" : "1");
                            }
                            else
                            {
                                Revision = totalDays.ToString("0000");
                            }

                            // Version is computed from Revision, so its bindings must be told to
                            // read it again.
                            OnPropertyChanged(nameof(Version));
                        }
                    }
                    return buildDate;
                }
                else
                {
                    return "Unknown";
                }
            }
        }

        public string ApiUrl => MobileApp.Shared.Settings.Api.UriBase;

        public bool UseDummyData => MobileApp.Shared.Settings.Common.UseDummyData;

        public string ScreenSize
        {
            get
            {
                // Example: 1080 x 1776 at density 3 gives 1776 / 120 = 14.8, shown as "14.8:9".
                // Because that is not a .5 value, 48 × 3 = 144 is added, giving 1920 / 120 = 16,
                // or "16:9".
                var widthDp = DeviceDisplay.MainDisplayInfo.Width / 9;
                var heightDp = DeviceDisplay.MainDisplayInfo.Height;
                var ratio = heightDp / widthDp;
                var ratioString = $"{Math.Round(ratio, 1)}:9";

                // The adjustment runs only when the rounded ratio has a fractional digit other
                // than 5; whole ratios such as 16 format without a "." and are left unchanged.
                if (!ratioString.Contains(".5") && ratioString.Contains("."))
                {
                    heightDp += 48 * DeviceDisplay.MainDisplayInfo.Density;
                    ratio = heightDp / widthDp;
                    ratioString = $"{Math.Round(ratio, 1)}:9";
                }

                // The height shown is the adjusted one when the correction ran, but the width is
                // always the raw display width.
                return $"{heightDp} x {DeviceDisplay.MainDisplayInfo.Width} ({ratioString})";
            }
        }

        public string ScreenOrientation => DeviceDisplay.MainDisplayInfo.Orientation.ToString();

        public string ScreenDensity => DeviceDisplay.MainDisplayInfo.Density.ToString();

        public string NetworkAccess => Connectivity.NetworkAccess.ToString() ?? "";
    }
}
