using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using MobileApp;
using MobileApp.Contracts.Services;
using MobileApp.Helpers;
using MobileApp.Services;
using MobileApp.ViewModels;
using MobileApp.ViewModels.ReportQuestions;
using MobileApp.Views;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace MatchReport.Tests
{
    /// <summary>
    /// One test per job of the map (MR-1 … MR-8), from the view model the page binds through the
    /// service and repository to the local API.
    /// </summary>
    public class JobTests
    {
        static readonly Guid MatchId = Guid.Parse("6f1b2c3d-0000-4000-8000-000000000001");

        public JobTests() => TestApp.Start();

        static object Match(string team1, string team2) => new { MatchId, Team1Name = team1, Team2Name = team2, ReportStatus = 3 };

        [Fact]
        public async Task MR_1_LogInAndOut()
        {
            TestApp.Api.Reply("POST /oauth/token", new { access_token = "tok-1", token_type = "Bearer" });
            TestApp.Api.Reply("GET /api/v3/me", new { UserLoginName = "ref1", UserFirstName = "Ana", UserLastName = "Silva" });
            var vm = SimpleIoc.Default.GetInstance<LoginViewModel>();
            var signedIn = false;
            EventHandler onSuccess = (s, e) => signedIn = true;
            vm.AuthenticationSuccess += onSuccess;
            vm.Username = "ref1";
            vm.Password = "secret";

            await vm.Login();
            vm.AuthenticationSuccess -= onSuccess;

            var auth = SimpleIoc.Default.GetInstance<IAuthenticationService>();
            Assert.True(signedIn);
            Assert.True(await auth.IsLoggedIn());
            Assert.Equal("Ana Silva", await Settings.Fullname());
            Assert.Contains(TestApp.Api.Requests, r => r.Request == "POST /oauth/token" && r.Body == "grant_type=password&username=ref1&password=secret");
            Assert.Contains(TestApp.Api.Requests, r => r.Request == "GET /api/v3/me" && r.Authorization == "Bearer tok-1");
            auth.LogoutUser();
            Assert.False(await auth.IsLoggedIn());
        }

        [Fact]
        public async Task MR_1_RefusedLoginShowsTheServersReason()
        {
            TestApp.Api.Reply("POST /oauth/token", new { error = "invalid_grant", error_description = "Bad credentials" }, 400);
            var vm = new LoginViewModel(SimpleIoc.Default.GetInstance<IAuthenticationService>()) { Username = "ref1", Password = "wrong" };
            var signedIn = false;
            vm.AuthenticationSuccess += (s, e) => signedIn = true;

            await vm.Login();

            Assert.False(signedIn);
            Assert.Equal("Bad credentials", Assert.Single(TestApp.Dialogs.Messages));
        }

        [Fact]
        public async Task MR_2_LandingCountsOverdueReports()
        {
            TestApp.Api.Reply("GET /api/v3/matches/overdue", new[] { Match("Rovers", "United"), Match("City", "Town") });
            var vm = SimpleIoc.Default.GetInstance<LandingViewModel>();

            await vm.LoadDataAsync();

            Assert.Equal(2, vm.NumOverdueReports);
            Assert.True(vm.ShowMultipleOverdueMatches);
            Assert.False(vm.ShowOverdueMatch);
        }

        [Fact]
        public async Task MR_3_FixtureSchedule()
        {
            TestApp.Api.Reply("GET /api/v3/fixtures", new[] { Match("Rovers", "United") });
            var vm = SimpleIoc.Default.GetInstance<FixtureScheduleViewModel>();

            await vm.LoadDataAsync();

            var fixture = Assert.Single(vm.Matches);
            Assert.Equal("Rovers v United", fixture.MatchName);
            Assert.True(fixture.ShowBasicInfo);
        }

        // The listing and the archive share one view model; the flag picks the list asked for and
        // switching it drops the other list at once.
        [Theory]
        [InlineData(false, "New v Open")]
        [InlineData(true, "Old v Archive")]
        public async Task MR_4_ReportListsSplitCurrentAndArchived(bool completed, string shown)
        {
            TestApp.Api.Reply("GET /api/v3/matches?completedReports=true", new[] { Match("Old", "Archive") });
            TestApp.Api.Reply("GET /api/v3/matches?completedReports=false", new[] { Match("New", "Open") });
            var vm = new MatchReportsListingViewModel(SimpleIoc.Default.GetInstance<IMatchReportsService>()) { CompletedMatches = completed };

            await vm.LoadDataAsync();

            Assert.Equal(shown, Assert.Single(vm.Matches).MatchName);
            vm.CompletedMatches = !completed;
            Assert.Empty(vm.Matches);
        }

        [Fact]
        public void MR_5_FillInAndSaveAReport() => FormsDevice.Device.Run(async () =>
        {
            TestApp.Api.Reply($"GET /api/v3/matches/{MatchId}/report", Report.Json);
            TestApp.Api.Reply($"POST /api/v3/matches/{MatchId}/report", new { SaveSuccessful = true, SuccessMsg = "Saved", ReportStatus = 2 });
            var detail = OpenDetail(new ContentPage());
            var vm = new MatchReportViewModel(SimpleIoc.Default.GetInstance<IMatchReportService>(), SimpleIoc.Default.GetInstance<IPitchRatingCalculatorService>()) { MatchId = MatchId };

            await vm.LoadDataAsync();
            var questions = vm.Questions.OfType<ReportQuestionViewModel>().ToList();
            Assert.Equal(new[] { typeof(ReportHeaderViewModel), typeof(ReportSectionViewModel) }, vm.Questions.Take(2).Select(q => q.GetType()));
            Assert.Equal("Rovers v United", vm.Match.MatchName);
            questions[0].SelectedOptionIndex = 1;
            await vm.SaveReport();

            Assert.Equal("Saved", Assert.Single(TestApp.Dialogs.Messages));
            Assert.Single(detail.Navigation.NavigationStack);
            var sent = JArray.Parse(TestApp.Api.Requests.Last().Body).Single();
            Assert.Equal("r-7", (string)sent["ReportUniqueId"]);
            var answers = sent["Answers"].ToDictionary(a => (int)a["QuestionId"]);
            Assert.Equal(2, (int)answers[10]["OptionId"]);
            Assert.Equal("Dry", (string)answers[11]["Comments"]);
            Assert.Equal("12", (string)answers[12]["AnswerParts"][0][0]["AnswerText"]);
        });

        [Fact]
        public async Task MR_5_ForbiddenReportSaysSo()
        {
            TestApp.Api.Reply($"GET /api/v3/matches/{MatchId}/report", "{}", 403);
            var vm = new MatchReportViewModel(SimpleIoc.Default.GetInstance<IMatchReportService>(), SimpleIoc.Default.GetInstance<IPitchRatingCalculatorService>()) { MatchId = MatchId };

            await vm.LoadDataAsync();

            Assert.Equal("Sorry, you don't have permission to access this report.", Assert.Single(TestApp.Dialogs.Messages));
            Assert.Empty(vm.Questions);
        }

        [Theory]
        [InlineData("https://fa.example/rules.html", false, "https://fa.example/rules.html")]
        [InlineData("/reports/7", false, "http://reports.test/reports/7")]
        [InlineData("reports/7", true, "http://reports.test/reports/7")]
        public void MR_6_WebLinksOpenOnTheReportingSite(string link, bool authenticated, string url)
        {
            Environment.SetEnvironmentVariable("MATCHREPORT_REPORTING_BASE_URL", "http://reports.test/");
            Assert.Equal(url, new WebViewViewModel { Uri = link, IsAuthenticatedLink = authenticated }.GetUrl());
        }

        [Fact]
        public async Task MR_7_LocalLogNewestFirst()
        {
            Logger.Log("first entry");
            Thread.Sleep(20);
            Logger.Log("second entry");
            var vm = new ViewLogViewModel();

            await vm.LoadDataAsync();

            Assert.True(vm.LogText.IndexOf("second entry") < vm.LogText.IndexOf("first entry"));
        }

        // A stored session starts the app at the menu and dashboard; the menu puts its pages in the
        // detail, and a match opens on top of it.
        [Fact]
        public void MR_8_AppStartsAtTheMenuAndOpensPages() => FormsDevice.Device.Run(async () =>
        {
            await Xamarin.Essentials.SecureStorage.SetAsync("accesstoken_key", "tok-1");
            TestApp.Api.Reply("GET /api/v3/me", new { UserLoginName = "ref1" });
            var app = new App();
            for (var i = 0; i < 200 && !(app.MainPage is RootPage); i++)
                await Task.Delay(10);
            AppMessages.UserUnauthorizedMessage.Unregister(app);
            var root = Assert.IsType<RootPage>(app.MainPage);
            NavigationPage Detail() => (NavigationPage)root.Detail;

            Assert.IsType<MenuPage>(root.Master);
            Assert.IsType<LandingPage>(Detail().CurrentPage);
            await NavigationHelper.SetRootPageDetail(NavigationHelper.ReportArchiveViewKey);
            Assert.IsType<MatchReportArchivesPage>(Detail().CurrentPage);
            NavigationHelper.NavigateTo(NavigationHelper.MatchReportViewKey, MatchId);
            Assert.IsType<MatchReportPage>(Detail().CurrentPage);
            Assert.Equal(2, Detail().Navigation.NavigationStack.Count);
        });

        /// <summary>
        /// A root page as App.GoToRoot builds it, with one more page pushed on the detail stack.
        /// </summary>
        static NavigationPage OpenDetail(Page pushed)
        {
            var detail = new NavigationPage(new ContentPage());
            NavigationHelper.SetRootPage(new MasterDetailPage { Master = new ContentPage { Title = "Menu" }, Detail = detail });
            detail.PushAsync(pushed);
            return detail;
        }
    }
}
