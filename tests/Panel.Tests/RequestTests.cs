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
        public RequestTests() => TestDevice.Reset();

        static string Request(long id, int stateId, string requestDate = null, string timeFrom = null) =>
            new JObject { ["request_id"] = id, ["request_no"] = "R" + id, ["state_id"] = stateId, ["panel_id"] = "P1",
                ["input_time"] = "2024-03-01T08:00:00", ["request_date"] = requestDate, ["time_from"] = timeFrom }.ToString();

        [Fact]
        public async Task PAN_4_My_requests_are_listed_due_today_first_and_future_ones_last()
        {
            var today = DateTime.Today.ToString("yyyy-MM-dd");
            var tomorrow = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");
            TestDevice.Server.Routes["get_performer_requests"] = call =>
                "[" + Request(1, 0, tomorrow, tomorrow + "T10:00:00") + "," + Request(2, 0) + "," + Request(3, 1, today, today + "T09:30:00") + "]";
            var model = new RequestsViewModel();

            await model.RefreshRequestsList();

            Assert.Equal(new long[] { 3, 2, 1 }, model.Requests.Select(r => r.RequestId));
            Assert.Equal(new[] { "#d94437", "#ffffff", "#009245" }, model.Requests.Select(r => r.GetRequestColor));
            Assert.Equal("ЗАЯВКИ - 3", model.RequestsTitle);
            Assert.True(model.RequestsIsFill);

            // Choosing a request opens its details and its panel's tabs.
            var navigation = TestDevice.Show(new Xamarin.Forms.NavigationPage(new Xamarin.Forms.ContentPage()));
            model.RequestItem = model.Requests[0];
            var tabs = Assert.IsType<MobileApp.View.RequestTabbedView>(navigation.CurrentPage);
            Assert.Equal(new[] { "Детали", "Карточка", "Приборы", "Группы", "Шлейфы", "Схемы", "Фото", "Управление", "События", "Ответственные", "История" },
                tabs.Children.Select(t => t.Title));
        }

        [Theory]
        [InlineData(0, States.Progress, "Принять заявку", true)]
        [InlineData(1, States.Finish, "Выполнить заявку", true)]
        [InlineData(2, States.Unknown, "Выполнена", false)]
        [InlineData(5, States.Unknown, "", false)]
        public async Task PAN_5_A_request_offers_the_step_to_its_next_state(int stateId, States next, string button, bool shown)
        {
            TestDevice.Server.Routes["get_request_details"] = call => Request(5, stateId);
            var model = new RequestDetailsViewModel();

            await model.LoadRequestDataAsync(5);

            Assert.Equal(next, model.Request.GetNextState());
            Assert.Equal(button, model.RequestStateBtnText);
            Assert.Equal(shown, model.IsShowChangeStateBtn);
        }

        [Fact]
        public async Task PAN_5_Accepting_a_request_saves_it_then_moves_it_to_progress()
        {
            var stateId = 0;
            TestDevice.Server.Routes["get_request_details"] = call => Request(5, stateId);
            TestDevice.Server.Routes["update_request"] = call => "{}";
            TestDevice.Server.Routes["update_request_state"] = call => { stateId = (int)JObject.Parse(call.Body)["state_id"]; return "{}"; };
            var model = new RequestDetailsViewModel();
            await model.LoadRequestDataAsync(5);

            model.RequestChangeStateCommand.Execute(null);

            await TestDevice.WaitFor(() => model.Request.StateId == 1);
            Assert.Equal(new[] { "GET get_request_details?request_id=5", "POST update_request", "POST update_request_state", "GET get_request_details?request_id=5" },
                TestDevice.Server.Paths);
            Assert.Equal("{\"request_id\":5,\"state_id\":1}", TestDevice.Server.Calls.First(c => c.Path == "update_request_state").Body);
            Assert.Equal("Выполнить заявку", model.RequestStateBtnText);
        }

        [Fact]
        public async Task PAN_5_A_request_is_not_finished_before_its_work_done_is_filled()
        {
            TestDevice.Server.Routes["get_request_details"] = call => Request(5, 1);
            TestDevice.Show(new Xamarin.Forms.ContentPage());
            var model = new RequestDetailsViewModel();
            await model.LoadRequestDataAsync(5);

            model.RequestChangeStateCommand.Execute(null);

            Assert.Contains("Заполните пункт «Что сделано»", TestDevice.Alerts);
            await Task.Delay(100);
            Assert.DoesNotContain(TestDevice.Server.Calls, c => c.Method == "POST");
        }
    }
}
