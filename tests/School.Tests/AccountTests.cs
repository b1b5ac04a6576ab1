/*
 * The tests drive the app in two ways: SchoolFixture.Screen plays type, tap, answer and back
 * commands on its screen and returns what was printed, while other tests build view models
 * directly and poll with Until until their busy and load flags clear. Results are checked against
 * rows in the local database reached through AppSetting.Get.dbClassAsync, so expected values come
 * from stored data rather than fixed amounts. AppSetting.Get is shared, so the order of LogIn
 * calls within a test decides which login and current user the checks see.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MobileApp;
using MobileApp.ViewModels;
using Xunit;
using static MobileApp.Entity;

namespace School.Tests
{
    /// <summary>Logging in and keeping accounts, the home page, school card, settings and chat.</summary>
    public class AccountTests : SchoolTest
    {
        [Fact]
        public async Task SCH_1_LogInOnTheLoginPageAndAddThePupilsOwnAccount()
        {
            // The first sign-in uses a wrong password, so the error dialog appears and "answer Ок"
            // dismisses it before the correct attempt. The management page is opened a second time
            // after the pupil's own login, so the screen lists both accounts.
            var screen = SchoolFixture.Screen("type 2 ivanova", "type 4 wrong", "tap Войти", "answer Ок", "type 2 ivanova", "type 4 parol", "tap Войти",
                "tap Еще", "tap Управление", "tap 6", "type 7 petr", "type 9 petr2015", "tap Войти", "tap Еще", "tap Управление");

            Assert.Contains("Неверный логин или пароль", screen);
            Assert.Contains("ivanova [Родитель] | Иванов Пётр Сергеевич / Иванова Анна Сергеевна", screen);
            Assert.Contains("petr [Учащийся] | Иванов Пётр Сергеевич", screen);
            var links = await AppSetting.Get.dbClassAsync.Table<LoginToUser>().ToListAsync();
            // Login 1 (ivanova) holds users 1 and 2, and login 2 (petr) holds user 1. The shared
            // pupil therefore gets a second link rather than a second user row. The pairs are
            // sorted, so insertion order does not matter.
            Assert.Equal(new[] { (1, 1), (1, 2), (2, 1) }, links.Select(x => (x.LoginId, x.UserId)).OrderBy(x => x));
        }

        [Fact]
        public async Task RemovingALoginDropsOnlyPupilsNoOtherLoginHolds()
        {
            await Pupil();
            // Login 2 holds users 1 and 2. Bill 5 belongs to user 2 and bill 6 to user 1, so after
            // the removal only user 1 and bill 6 may remain.
            await Store(new Logins { Id = 2, Token = "t2" }, new User { Id = 2, DepartmentId = 11 }, new Bill { Id = 5, UserId = 2 }, new Bill { Id = 6, UserId = 1 });
            await AppSetting.Get.dbClassAsync.InsertAllAsync(new[] { new LoginToUser { LoginId = 2, UserId = 1 }, new LoginToUser { LoginId = 2, UserId = 2 } });
            // Making user 2 current forces RemoveLogin to move the current user to the pupil who
            // stays.
            await AppSetting.Get.SetCurrentUser(2);

            await AppSetting.Get.RemoveLogin(new Logins { Id = 2 });

            Assert.Equal(new[] { 1 }, (await AppSetting.Get.dbClassAsync.Table<User>().ToListAsync()).Select(x => x.Id));
            Assert.Equal(new[] { 6 }, (await AppSetting.Get.dbClassAsync.Table<Bill>().ToListAsync()).Select(x => x.Id));
            Assert.Equal(1, AppSetting.Get.currentUser.Id);
        }

        /// <summary>
        /// The parent's login sees three news titles and the pupil's own login sees two. Titles are
        /// sorted before joining, so feed order is irrelevant.
        /// </summary>
        [Theory]
        [InlineData("ivanova", "parol", "День открытых дверей,Итоги первой четверти,Родительское собрание")]
        [InlineData("petr", "petr2015", "День открытых дверей,Итоги первой четверти")]
        public async Task SCH_6_HomeShowsThePupilsBalancesAndTheNewsTheLoginMaySee(string login, string password, string news)
        {
            await LogIn(login, password);

            var vm = new HomeViewModel();
            await Until(() => vm.Profiles != null && !vm.IsBusy);
            await vm.FillDataNews();

            var bills = await AppSetting.Get.dbClassAsync.Table<Bill>().Where(x => x.UserId == 1).ToListAsync();
            var profile = vm.Profiles.First(x => x.Id == 1);
            // Balances are read from the stored bills of user 1, so the check holds for whatever
            // amounts the server sent.
            Assert.Equal(("ИП", "5 А", bills.Single(x => x.BillType == "Buffet").Balance, bills.Single(x => x.BillType == "Diningroom").Balance),
                (profile.ShortName, profile.DepartmentTitle, profile.BuffetMoney, profile.DiningroomMoney));
            Assert.Equal(news, string.Join(",", vm.allNews.Select(x => x.Title).OrderBy(x => x)));
        }

        [Fact]
        public async Task SCH_6_EachStartOfATwoLoginDeviceShowsThePupilsNews()
        {
            await LogIn();
            await LogIn("petr", "petr2015");

            // The start reloads the news while the home page reads them: the pupil's rows are never gone meanwhile.
            var (least, started) = (int.MaxValue, new CancellationTokenSource());
            // This polls the news count for user 1 on the synchronous connection while the app
            // starts, keeping the smallest value seen. A reload that deleted the rows before
            // inserting new ones would drop it below 3.
            var watch = Task.Run(() => { while (!started.IsCancellationRequested) least = Math.Min(least, AppSetting.Get.dbClass.Table<News>().Count(x => x.UserId == 1)); });
            var screen = SchoolFixture.Screen("show");
            started.Cancel();
            await watch;
            Assert.Contains("Итоги первой четверти", screen);
            Assert.Equal(3, least);
        }

        [Fact]
        public async Task SCH_6_HomeShowsEachPupilOnceWhenThePupilsOwnLoginCameFirst()
        {
            await LogIn("petr", "petr2015");
            await LogIn();

            var vm = new HomeViewModel();
            await Until(() => vm.Profiles != null && !vm.IsBusy);

            // The pupil's own login comes first and the parent's second, so user 1 is linked
            // twice; each profile must still appear once.
            Assert.Equal(new[] { 1, 2 }, vm.Profiles.Select(x => x.Id));
        }

        [Fact]
        public async Task SCH_6_NewsAskedForAgainWhileTheirSyncRunsStartNoSecondSync()
        {
            await LogIn();
            var vm = new HomeViewModel();
            await Until(() => vm.Profiles != null && !vm.IsBusy);
            var method = new News().Method;
            // Each sync writes an UpdateTableLog row under the entity's Method. Three overlapping
            // UpdateData calls must add exactly one row.
            var before = await AppSetting.Get.dbClassAsync.Table<UpdateTableLog>().CountAsync(x => x.Method == method);

            await Task.WhenAll(vm.UpdateData(), vm.UpdateData(), vm.UpdateData());

            Assert.Equal(before + 1, await AppSetting.Get.dbClassAsync.Table<UpdateTableLog>().CountAsync(x => x.Method == method));
        }

        [Fact]
        public async Task NewsUpdateKeepsTheNewsOfAPupilWhoseFetchBroughtNoAnswer()
        {
            // The server refuses this token, so FullUpdateNews gets no answer for the pupil, and
            // stored news row 7 must survive.
            await Pupil();   // token "t1", which the server refuses
            await Store(new News { Id = 7, NewsId = 7, UserId = 1, Title = "Stored" });

            await AppSetting.Get.FullUpdateNews();

            Assert.Equal(new[] { 7 }, (await AppSetting.Get.dbClassAsync.Table<News>().ToListAsync()).Select(x => x.Id));
        }

        [Fact]
        public async Task SCH_8_SchoolCardAndClassListOfThePupilsSchool()
        {
            await LogIn();

            var school = new SchoolViewModel();
            school.Init();
            var contingent = new ContingentViewModel();
            contingent.Init();
            // Both view models load asynchronously after Init, so the test waits for both flags.
            await Until(() => school.SchoolLoad && contingent.ContLoad);

            Assert.Equal(("МБОУ Средняя школа № 1", "5 А,2 Б"), (school.school_list.Single().info.FullTitle, string.Join(",", school.school_list.Single().depList.Select(x => x.Title))));
            // isstudent is a string: "0" marks the single teacher and "1" the pupils, who are
            // expected in this order.
            Assert.Equal("Кузнецова", contingent.contingent_list.Single(x => x.isstudent == "0").surname);
            Assert.Equal(new[] { "Иванов", "Петрова", "Сидоров", "Фёдорова" }, contingent.contingent_list.Where(x => x.isstudent == "1").Select(x => x.surname));
        }

        [Fact]
        public async Task SCH_10_SettingsSwitchOffPassNotificationsAndTheHelpPageLoads()
        {
            await LogIn();

            // "back" returns from the settings page before the help page is opened, which the
            // screen prints as a web link.
            var screen = SchoolFixture.Screen("tap Еще", "tap Настройки", "tap 8", "back", "tap Вопросы");

            var settings = await AppSetting.Get.dbClassAsync.Table<NotifySettings>().FirstAsync(x => x.UserId == 1);
            // Only pass notifications (SkudNotify) are switched off; mark notifications stay on.
            Assert.Equal((false, true), (settings.SkudNotify, settings.MarkValueNotify));
            Assert.Contains($"<web: {SchoolFixture.BaseUrl}/faq>", screen);
        }

        [Fact]
        public async Task SCH_11_ChatsOfThePupilWithTheTeachersNewMessage()
        {
            await LogIn();
            // The random suffix makes the text unique, so LastMessage can only be the message just
            // sent.
            var text = "Классный час " + Guid.NewGuid().ToString("N")[..6];
            SchoolFixture.Office("message?userId=1&text=" + Uri.EscapeDataString(text));

            // As the last test shows, setting СycleUpdate to false stops further polling after the
            // first load.
            var vm = new ChatModel { СycleUpdate = false };
            await Until(() => vm.allChat?.Count > 0 && !vm.IsBusy && !vm.IsLoad);

            var chat = Assert.Single(vm.allChat);
            var unread = await AppSetting.Get.dbClassAsync.Table<CMessage>().CountAsync(x => x.ChatId == chat.Id && x.Type == "Unread");
            Assert.Equal(("Кузнецова Елена Павловна", text), (chat.PeerFIO, chat.LastMessage.Text));
            Assert.True(unread >= 2);
            // The chat's NotReadCount must equal the number of stored Unread messages for that
            // chat.
            Assert.Equal(unread, chat.NotReadCount);
        }

        [Fact]
        public async Task SCH_11_LeavingAChatDetailEndsItsPolling()
        {
            await LogIn();
            var vm = new ChatModelDetail(new Chat { PeerId = 3 }, new System.Collections.Generic.List<CMessage>());
            var passes = 0;
            // Each change of IsLoad to true counts as a polling pass. A pass that began before the
            // handler was attached is not counted.
            vm.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(vm.IsLoad) && vm.IsLoad) passes++; };

            vm.СycleUpdate = false;
            await Until(() => !vm.IsLoad);
            // Three seconds gives any further pass time to start before the count is checked.
            await Task.Delay(3000);

            Assert.Equal(0, passes);
        }
    }
}
