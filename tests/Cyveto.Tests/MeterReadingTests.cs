using System.Collections.Generic;
using System.Linq;
using CYVETO.Api.PublicInterface.Models;
using MobileApp.Shared.Models;
using MobileApp.Shared.ViewModels;
using Xamarin.Essentials;
using Xunit;

namespace Cyveto.Tests
{
    /// <summary>
    /// CYV-15: the meter readings and when a reading may be submitted.
    /// </summary>
    public class MeterReadingTests
    {
        public MeterReadingTests() => TestApp.Start();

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

        [Fact]
        public void CYV_15_My_meter_lists_the_readings_newest_first()
        {
            SignIn();
            SessionContext.Current.ApiAccessToken = "token-1";
            TestApp.Api.Replies["/api/v1/MyAccount/GetMeterReadings"] =
                "[{\"Reading\":100,\"Date\":\"2024-01-10\",\"Type\":\"Actual\"},{\"Reading\":150,\"Date\":\"2024-06-10\",\"Type\":\"System Estimated\"}]";
            var viewModel = new MyMeterViewModel();

            viewModel.FetchData();

            Assert.True(viewModel.ReadingStatus);
            Assert.Equal(new[] { "150", "100" }, viewModel.ListViewIS.Select(x => x.Reading));
            Assert.Equal(new[] { "Estimate", "Actual" }, viewModel.ListViewIS.Select(x => x.Type));
            Assert.Contains("GET /api/v1/MyAccount/GetMeterReadings?authenticationKey=token-1&accountId=A1&contractId=C1", TestApp.Api.Requests);
            Assert.Equal("00000", viewModel.PlaceHolder);
        }

        [Theory]
        [InlineData(true, false, 1, NetworkAccess.Internet, null)]
        [InlineData(false, false, 1, NetworkAccess.Internet, "You can submit your meter readings twice a year")]
        [InlineData(true, false, 2, NetworkAccess.Internet, "We don't currently support submission for multiple meters")]
        [InlineData(true, true, 1, NetworkAccess.Internet, "If you want to make changes to your account, please contact us")]
        [InlineData(true, false, 1, NetworkAccess.None, "Ooops, you have no internet connection")]
        public void A_reading_is_refused_for_a_fixed_meter_several_meters_collections_or_no_connection(bool updatable, bool collections, int meters, NetworkAccess network, string reason)
        {
            SignIn(updatable, collections, meters);
            FormsDevice.Device.SetOnline(network == NetworkAccess.Internet);
            try
            {
                var viewModel = new MyMeterViewModel();

                Assert.Equal(updatable && !collections && meters == 1, viewModel.CanSubmitMeterRead);
                if (reason == null)
                    Assert.Null(viewModel.CantSubmitReasonText);
                else
                    Assert.StartsWith(reason, viewModel.CantSubmitReasonText);
            }
            finally
            {
                FormsDevice.Device.SetOnline(true);
            }
        }
    }
}
