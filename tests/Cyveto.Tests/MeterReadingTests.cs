/*
 * Unit checks of the meter reading page, with the signed-in customer's details set in memory, plus
 * two scripted runs for readings the server refuses. The in-memory runs check when
 * CanSubmitMeterRead is true and which reason text the page shows. The connection state is changed
 * per case and put back afterwards. The scripted runs check that refused readings are reported and
 * never marked as submitted, including on a device with decimal commas.
 */
using System.Collections.Generic;
using CYVETO.Api.PublicInterface.Models;
using MobileApp.Shared.Models;
using MobileApp.Shared.ViewModels;
using Xamarin.Essentials;
using Xunit;

namespace Cyveto.Tests
{
    /// <summary>
    /// CYV-15: when a meter reading may be submitted, and what the page does with the readings the API refuses.
    /// </summary>
    public class MeterReadingTests
    {
        /// <summary>
        /// xUnit builds a new instance per test, so TestApp.Start runs before every test.
        /// </summary>
        public MeterReadingTests() => TestApp.Start();

        /// <summary>
        /// Sets the user context directly: one schedule with one property holding the given number
        /// of meters, each with serial "SN" plus its index and a single reading of 12345.
        /// </summary>
        static void SignIn(bool updatable = true, bool collections = false, int meters = 1)
        {
            var property = new Property();
            for (var i = 0; i < meters; i++)
                property.Meters.Add(new WaterMeter { SerialNumber = "SN" + i, IsUpdatable = updatable, Readings = { new MeterReading { Reading = 12345 } } });
            var details = new CustomerDetails
            {
                AccountId = "A1",
                ReferenceNumber = "12345678",
                Schedules = new List<Schedule> { new Schedule { Id = 1, ContractId = "C1", Collections = collections, Properties = { property } } }
            };
            UserContext.Current.SetCustomerDetails(details, 1);
        }

        /// <summary>
        /// Each row breaks one condition while the others allow submission, so each reason is tied
        /// to exactly one cause.
        /// </summary>
        [Theory]
        [InlineData(false, false, 1, NetworkAccess.Internet, "You can submit your meter readings twice a year")]
        [InlineData(true, false, 2, NetworkAccess.Internet, "We don't currently support submission for multiple meters")]
        [InlineData(true, true, 1, NetworkAccess.Internet, "If you want to make changes to your account, please contact us")]
        [InlineData(true, false, 1, NetworkAccess.None, "Ooops, you have no internet connection")]
        public void A_reading_is_refused_for_a_fixed_meter_several_meters_collections_or_no_connection(bool updatable, bool collections, int meters, NetworkAccess network, string reason)
        {
            SignIn(updatable, collections, meters);
            // The device is set offline only for the NetworkAccess.None row and made online again
            // in the finally block, so later tests are not left offline.
            FormsDevice.Device.SetOnline(network == NetworkAccess.Internet);
            try
            {
                var viewModel = new MyMeterViewModel();

                // Submission is allowed only when the meter can be updated, collections are off
                // and there is exactly one meter. Being offline alone does not clear it, as the
                // fourth row expects true with a reason still shown.
                Assert.Equal(updatable && !collections && meters == 1, viewModel.CanSubmitMeterRead);
                Assert.StartsWith(reason, viewModel.CantSubmitReasonText);
            }
            finally
            {
                FormsDevice.Device.SetOnline(true);
            }
        }

        [Fact]
        public void A_lower_reading_is_refused_and_an_unusually_high_one_goes_only_when_confirmed()
        {
            // 700 is below the last actual reading of 745. 5000 is an unusually high reading, and
            // "answer Change it" sends the user back instead of submitting.
            var screen = Phone.Run(Phone.With(Phone.SignIn("alice.walker@example.org", "Water#2024"), "tap My meter", "type 3 700", "tap Submit", "answer OK",
                "type 3 5000", "tap Submit", "answer Change it"));

            Assert.Contains("!! Your meter reading was lower than expected", screen);
            Assert.Contains("!! This reading is unusually high, please check that you've entered the reading correctly", screen);
            TestApp.WaitForLine("[meter read] 12345678 meter NB19E04512: 700 refused: RejectedLower");
            TestApp.WaitForLine("[meter read] 12345678 meter NB19E04512: 5000 refused: RejectedAboveThreshold");
            // Neither refusal may be followed by the success message anywhere in the transcript.
            Assert.DoesNotContain("Your water meter reading has been submitted.", screen);
        }

        [Fact]
        public void A_reading_with_a_decimal_point_is_rounded_on_a_device_that_writes_decimal_commas()
        {
            // LC_ALL is set only while the Phone is created, so the app starts with a
            // decimal-comma culture. It is reset in the finally block so no other test runs with
            // it.
            System.Environment.SetEnvironmentVariable("LC_ALL", "de_DE.UTF-8");
            Phone phone;
            try
            {
                phone = new Phone();
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("LC_ALL", null);
            }
            phone.Do(Phone.With(Phone.SignIn("alice.walker@example.org", "Water#2024"), "tap My meter", "type 3 701.6", "tap Submit", "answer OK")).Quit();

            // Typed as 701.6, the reading reaches the server as 702, so the decimal point was read
            // as a point and rounded. 702 is still below 745, so the server refuses it.
            TestApp.WaitForLine("[meter read] 12345678 meter NB19E04512: 702 refused: RejectedLower");
        }
    }
}
