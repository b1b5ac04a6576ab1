using System.Linq;
using System.Threading.Tasks;
using MobileApp;
using MobileApp.Helpers;
using MobileApp.View.Login;
using MobileApp.ViewModel;
using MobileApp.ViewModel.PanelInfo;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace Panel.Tests
{
    /// <summary>
    /// PAN-1, PAN-8, PAN-9, PAN-11 and PAN-12: the server address, the panel behind a request, and logging out.
    /// </summary>
    public class PanelTests
    {
        public PanelTests() => TestApp.Reset();

        [Fact]
        public void PAN_1_Saving_the_server_address_keeps_it_and_forgets_the_last_login() => FormsDevice.Device.Run(async () =>
        {
            await SecureStorage.SetAsync(AppConstants.UserLoginKey, "ivanov");
            var page = TestApp.Show(new LoginSettingsView());
            // The fields show the stored address first.
            await TestApp.WaitFor(() => page.FindByName<Entry>("PortField").Text == TestApp.Server.Port.ToString());
            page.FindByName<Entry>("IPField").Text = "10.0.0.5";
            page.FindByName<Entry>("PortField").Text = "8080";

            ((IButtonController)page.FindByName<Button>("SaveSettings")).SendClicked();

            await TestApp.WaitFor(() => Application.Current.MainPage is LoginView);
            Assert.Equal("10.0.0.5", await SecureStorage.GetAsync(AppConstants.ServerIP));
            Assert.Equal("8080", await SecureStorage.GetAsync(AppConstants.ServerPort));
            Assert.Equal(("10.0.0.5", "8080"), (Settings.getInstance().IP, Settings.getInstance().Port));
            Assert.Null(await SecureStorage.GetAsync(AppConstants.UserLoginKey));
        });

        [Fact]
        public void PAN_8_Panel_devices_are_read_whether_nested_as_objects_arrays_or_JSON_text() => FormsDevice.Device.Run(async () =>
        {
            var lun = "[{\"device_name\":\"Орлан\",\"device_channels\":[{\"name\":\"Коммуникатор\",\"channels_data\":"
                + "\"[{\\\"channel_type_id\\\":3,\\\"channel_no\\\":\\\"10.1.1.1\\\"},{\\\"channel_type_id\\\":2,\\\"channel_no\\\":\\\"5550101\\\"}]\"}]}]";
            TestApp.Server.Routes["get_panel_devices"] = call => new JObject { ["lun_device"] = lun, ["central"] = JObject.Parse("{\"device_name\":\"Приток\",\"test_type\":2}") }.ToString();
            var model = new PanelDevicesViewModel("P1");

            await model.RefreshPanelDevicesDataAsync();

            Assert.Equal(("Орлан", "Приток"), (model.LunDeviceName, model.CentralDeviceName));
            var channels = Assert.Single(model.DeviceChannels);
            Assert.Equal(("10.1.1.1", "5550101"), (channels.GPRSChannel.ChannelNo, channels.VoiceChannel.ChannelNo));
            Assert.Equal("Индивидуальная", model.Central.TestTypeName);
        });

        [Fact]
        public void PAN_9_Zones_are_grouped_and_the_filter_keeps_only_alarm_fire_and_trouble() => FormsDevice.Device.Run(async () =>
        {
            TestApp.Server.Routes["get_panel_zones"] = call =>
                "[{\"zone\":1,\"group\":1,\"status\":0},{\"zone\":2,\"group\":1,\"status\":1},{\"zone\":3,\"group\":2,\"status\":5},{\"zone\":4,\"group\":2,\"status\":6}]";
            var model = new PanelZonesViewModel("P1");
            await model.RefreshPanelZonesDataAsync();
            Assert.Equal(new[] { "Группа 1", "Группа 2" }, model.ListOfZones.Select(g => g.Name));

            model.IsProblemFiltering = true;

            Assert.Equal(new[] { 2, 3 }, model.ListOfZones.SelectMany(g => g).Select(z => z.Zone));
            Assert.Equal(new[] { "Тревога", "Неисправность" }, model.Zones.Select(z => z.GetStringNameOfStatus));
        });

        [Fact]
        public void PAN_11_Putting_the_panel_on_the_stand_sends_the_time_and_shows_the_new_state() => FormsDevice.Device.Run(async () =>
        {
            await SecureStorage.SetAsync(AppConstants.UserLoginKey, "ivanov");
            var inStands = false;
            TestApp.Server.Routes["send_remote_command"] = call => { inStands = true; return "{}"; };
            TestApp.Server.Routes["get_panel_stand_state"] = call => "{\"is_in_stands\":" + (inStands ? "true" : "false") + "}";
            TestApp.Show(new ContentPage());
            var model = new PanelRemoteControlViewModel("P1");

            // The time prompt is answered with its preset, two minutes.
            model.ToStandsCommand.Execute(null);

            await TestApp.WaitFor(() => TestApp.Alerts.Contains("Команда отправлена"));
            var command = JObject.Parse(TestApp.Server.Calls.Single(c => c.Path == "send_remote_command").Body);
            Assert.Equal(JObject.Parse("{\"command\":\"RC_TO_STAND\",\"panel_id\":\"P1\",\"user\":\"ivanov\",\"metadata\":\"00:02:00\"}"), command, JToken.EqualityComparer);
            Assert.True(model.PanelStandState.IsInStands);
        });

        [Fact]
        public void PAN_12_Logging_out_forgets_the_token_and_shows_the_login() => FormsDevice.Device.Run(async () =>
        {
            await SecureStorage.SetAsync(AppConstants.JwtTokenSecureKey, TestApp.Jwt(3600));

            new RequestsViewModel().LogoutCommand.Execute(null);

            Assert.IsType<LoginView>(Application.Current.MainPage);
            Assert.Null(await SecureStorage.GetAsync(AppConstants.JwtTokenSecureKey));
        });
    }
}
