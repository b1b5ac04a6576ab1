using System;
using System.Linq;
using System.Threading.Tasks;
using MobileApp.Enums;
using MobileApp.ViewModel;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Panel.Tests
{
    /// <summary>
    /// PAN-4 and PAN-5: my requests, and moving a request through its states.
    /// </summary>
    public class RequestTests
    {
        public RequestTests() => TestApp.Reset();

        static string Request(long id, int stateId, string requestDate = null, string timeFrom = null) =>
            new JObject { ["request_id"] = id, ["request_no"] = "R" + id, ["state_id"] = stateId, ["panel_id"] = "P1",
                ["input_time"] = "2024-03-01T08:00:00", ["request_date"] = requestDate, ["time_from"] = timeFrom }.ToString();

        [Fact]
        public void PAN_4_My_requests_are_listed_due_today_first_and_future_ones_last() => FormsDevice.Device.Run(async () =>
        {
            var today = DateTime.Today.ToString("yyyy-MM-dd");
            var tomorrow = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");
            TestApp.Server.Routes["get_performer_requests"] = call =>
                "[" + Request(1, 0, tomorrow, tomorrow + "T10:00:00") + "," + Request(2, 0) + "," + Request(3, 1, today, today + "T09:30:00") + "]";
            var model = new RequestsViewModel();

            await model.RefreshRequestsList();

            Assert.Equal(new long[] { 3, 2, 1 }, model.Requests.Select(r => r.RequestId));
            Assert.Equal(new[] { "#d94437", "#ffffff", "#009245" }, model.Requests.Select(r => r.GetRequestColor));
            Assert.Equal("ЗАЯВКИ - 3", model.RequestsTitle);
            Assert.True(model.RequestsIsFill);

            // Choosing a request opens its details and its panel's tabs.
            var navigation = TestApp.Show(new Xamarin.Forms.NavigationPage(new Xamarin.Forms.ContentPage()));
            model.RequestItem = model.Requests[0];
            var tabs = Assert.IsType<MobileApp.View.RequestTabbedView>(navigation.CurrentPage);
            Assert.Equal(new[] { "Детали", "Карточка", "Приборы", "Группы", "Шлейфы", "Схемы", "Фото", "Управление", "События", "Ответственные", "История" },
                tabs.Children.Select(t => t.Title));
        });

        [Theory]
        [InlineData(0, States.Progress, "Принять заявку", true)]
        [InlineData(1, States.Finish, "Выполнить заявку", true)]
        [InlineData(2, States.Unknown, "Выполнена", false)]
        [InlineData(5, States.Unknown, "", false)]
        public void PAN_5_A_request_offers_the_step_to_its_next_state(int stateId, States next, string button, bool shown) => FormsDevice.Device.Run(async () =>
        {
            TestApp.Server.Routes["get_request_details"] = call => Request(5, stateId);
            var model = new RequestDetailsViewModel();

            await model.LoadRequestDataAsync(5);

            Assert.Equal(next, model.Request.GetNextState());
            Assert.Equal(button, model.RequestStateBtnText);
            Assert.Equal(shown, model.IsShowChangeStateBtn);
        });

        [Fact]
        public void PAN_5_Accepting_a_request_saves_it_then_moves_it_to_progress() => FormsDevice.Device.Run(async () =>
        {
            var stateId = 0;
            TestApp.Server.Routes["get_request_details"] = call => Request(5, stateId);
            TestApp.Server.Routes["update_request"] = call => "{}";
            TestApp.Server.Routes["update_request_state"] = call => { stateId = (int)JObject.Parse(call.Body)["state_id"]; return "{}"; };
            var model = new RequestDetailsViewModel();
            await model.LoadRequestDataAsync(5);

            model.RequestChangeStateCommand.Execute(null);

            await TestApp.WaitFor(() => model.Request.StateId == 1);
            Assert.Equal(new[] { "GET get_request_details?request_id=5", "POST update_request", "POST update_request_state", "GET get_request_details?request_id=5" },
                TestApp.Server.Paths);
            Assert.Equal("{\"request_id\":5,\"state_id\":1}", TestApp.Server.Calls.First(c => c.Path == "update_request_state").Body);
            Assert.Equal("Выполнить заявку", model.RequestStateBtnText);
        });

        [Fact]
        public void PAN_5_A_request_is_not_finished_before_its_work_done_is_filled()
        {
            TestApp.Server.Routes["get_request_details"] = call => Request(5, 1);
            FormsDevice.Device.Run(async () =>
            {
                TestApp.Show(new Xamarin.Forms.ContentPage());
                var model = new RequestDetailsViewModel();
                await model.LoadRequestDataAsync(5);

                model.RequestChangeStateCommand.Execute(null);

                Assert.Contains("Заполните пункт «Что сделано»", TestApp.Alerts);
            });
            // Run returned with the app idle (nothing queued, no request under way).
            Assert.DoesNotContain(TestApp.Server.Calls, c => c.Method == "POST");
        }
    }
}
