/*
 * These tests cover transfers between canteen bills and the food feed, the card form, the month
 * picker, the entry log, push handling and refused syncs. SchoolFixture.Office creates events on
 * the server side (marks, messages, passes). SchoolFixture.Run(Program.ReceivePush) plays the
 * host's push receiver, and its notifications are read from SchoolFixture.Printed. Expected values
 * are taken from bills and rows stored before each action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using MobileApp;
using MobileApp.ViewModels;
using Xunit;
using static MobileApp.Entity;

namespace School.Tests
{
    /// <summary>The canteen account, the entry log, pushes, and the sync every job rests on.</summary>
    public class CanteenTests : SchoolTest
    {
        [Fact]
        public async Task SCH_4_TransferBetweenTheCanteenBillsAndTheFeedShowsIt()
        {
            await LogIn();
            MainPageShell();
            var user = AppSetting.Get.currentUser;
            // The bills are captured before the transfer, so their Balance values are the old ones
            // to compare against.
            var (buffet, dining) = (user.Bills.Single(x => x.BillType == "Buffet"), user.Bills.Single(x => x.BillType == "Diningroom"));

            var response = await buffet.Transfer(dining.Id, "100");
            await user.Update();

            Assert.False(response.Action.isHasError);
            // For example, buffet 500 and dining 200 must become 400 and 300 once user.Update
            // reloads the bills.
            Assert.Equal((buffet.Balance - 100, dining.Balance + 100), (user.Bills.Single(x => x.Id == buffet.Id).Balance, user.Bills.Single(x => x.Id == dining.Id).Balance));
            var vm = new FoodModel();
            await Until(() => vm.Data != null && !vm.IsBusy && !vm.IsLoad && vm.Data.Any(g => g.Name == DateTime.Today));
            // Transfers show in today's feed group with Id 0, as a -100 and +100 pair. The two
            // largest Id 0 sums are taken after sorting.
            Assert.Equal(new[] { -100.0, 100.0 }, vm.Data.Single(g => g.Name == DateTime.Today).MyItem.Where(x => x.Id == 0).Select(x => x.Sum).OrderBy(x => x).TakeLast(2));
            // Every feed row other than a transfer must be a debit.
            Assert.All(vm.Data.SelectMany(g => g.MyItem).Where(x => x.Id != 0), x => Assert.True(x.Sum < 0));
        }

        [Fact]
        public async Task SCH_4_CardFormTellsOfAnExpiryWrittenWithADash()
        {
            await LogIn();

            // The card number, holder name and expiry are entered in turn; the expiry is typed
            // with a dash instead of a slash.
            var screen = SchoolFixture.Screen("tap Питание", "tap Пополнить", "tap Карта Алга", "type 7 4111 1111 1111 1111", "tap Далее",
                "type 7 IVAN IVANOV", "tap Далее", "type 7 12-28", "tap Далее");

            Assert.Contains("Неправильный срок действия карты", screen);
        }

        [Fact]
        public async Task SCH_4_FeedOfAMonthPickedWithItsYearShowsOnlyThatYear()
        {
            await LogIn();
            // Noon keeps both times clear of midnight. The two dates share day and month and
            // differ only in the year.
            var (today, yearAgo) = (DateTime.Today.AddHours(12), DateTime.Today.AddYears(-1).AddHours(12));
            await Store(new Period { Id = 900, DepartmentId = AppSetting.Get.currentUser.DepartmentId, StartDate = new DateTime(yearAgo.Year, yearAgo.Month, 1), EndDate = yearAgo, EducationPeriodTypeKeyword = "Quarter" },
                new FoodTransaction { Id = 900000, UserId = 1, MenuId = 1, Sum = 77, ProcessingDate = yearAgo, Active = true },
                new FoodTransaction { Id = 900001, UserId = 1, MenuId = 1, Sum = 66, ProcessingDate = today, Active = true });

            // The picker answer is the Russian month name, title-cased, followed by the year.
            var month = yearAgo.ToString("MMMM", System.Globalization.CultureInfo.GetCultureInfo("ru-RU")).ToTitleCase() + " " + yearAgo.Year;
            // Only the output after the answer is kept, so the feed shown before picking cannot
            // satisfy the checks.
            var picked = SchoolFixture.Screen("tap Питание", "tap calendar", "answer " + month).Split("> answer").Last();

            // dd.MM.yy includes the two-digit year, so the year-ago transaction and today's differ
            // in their printed dates.
            Assert.Contains(yearAgo.ToString("dd.MM.yy"), picked);
            Assert.DoesNotContain(today.ToString("dd.MM.yy"), picked);
        }

        [Fact]
        public async Task SCH_5_EntryLogFetchesOnlyTheNewPass()
        {
            await LogIn();
            // Office returns the new pass as JSON, and its Id identifies it in the entry log.
            var pass = (int)Newtonsoft.Json.Linq.JObject.Parse(SchoolFixture.Office("pass?userId=1"))["Id"];

            var vm = new SkudModel();
            await Until(() => vm.allSkud?.Any(x => x.Id == pass) == true && !vm.IsBusy && !vm.IsLoad);

            Assert.Equal(DateTime.Today, vm.allSkud.Single(x => x.Id == pass).DateTime.Date);
            var sync = (await AppSetting.Get.dbClassAsync.Table<UpdateTableLog>().Where(x => x.Method == "User.Skud.get").ToListAsync()).Last();
            // The latest entry-log sync fetched one row, so only the new pass was requested and
            // not the whole log.
            Assert.Equal(1, sync.Count);
        }

        [Theory]
        [InlineData(true, 1)]
        [InlineData(false, 0)]
        public async Task SCH_9_PushFetchesTheNewMarkAndMessageAndNotifiesWhenTheChildsSettingsAllow(bool notify, int shown)
        {
            await LogIn();
            // Child 1's mark and message notifications follow the theory value; child 2's are on.
            await Store(new NotifySettings { Id = 0, UserId = 1, MarkValueNotify = notify, MessageNotify = notify, SkudNotify = true }, new NotifySettings { Id = 1, UserId = 2, MarkValueNotify = true });
            SchoolFixture.Office("mark?userId=1&value=5&disciplineId=1");
            SchoolFixture.Office("message?userId=1&text=Hello");

            // What the host's background receiver does when a push reaches the device.
            SchoolFixture.Run(School.Program.ReceivePush);

            // The pattern needs the pupil's name, a bracketed date, mark 5 and the subject for
            // discipline 1. It matches once when notifications are allowed and never when they are
            // not.
            Assert.Equal(shown, Regex.Matches(SchoolFixture.Printed.ToString(), @"\[notification\] Иванов Пётр Сергеевич: \[\d\d\.\d\d\.\d{4}\] Оценка: 5 по предмету ""Математика""").Count);
            Assert.Equal(shown, Regex.Matches(SchoolFixture.Printed.ToString(), @"\[notification\] Иванов Пётр Сергеевич: .*сообщени").Count);
        }

        [Fact]
        public async Task PushNotifiesAChildWithNoNotificationSettingsStoredYet()
        {
            await LogIn();
            SchoolFixture.Office("mark?userId=1&value=4&disciplineId=1");

            SchoolFixture.Run(School.Program.ReceivePush);

            Assert.Contains("[notification] Иванов Пётр Сергеевич: ", SchoolFixture.Printed.ToString());
            // With no settings stored the push must still notify, and UpdateBusy must be released
            // afterwards.
            Assert.False(AppSetting.UpdateBusy);
        }

        [Fact]
        public async Task PushBringsAMessageSentBeforeAPassTheEntryLogHasAlreadyFetched()
        {
            await LogIn();
            SchoolFixture.Office("message?userId=1&text=Hello");
            var pass = (int)Newtonsoft.Json.Linq.JObject.Parse(SchoolFixture.Office("pass?userId=1"))["Id"];
            var vm = new SkudModel();
            // The entry log fetches the pass before the push arrives, even though the message was
            // sent earlier. The push must still bring that message.
            await Until(() => vm.allSkud?.Any(x => x.Id == pass) == true && !vm.IsBusy && !vm.IsLoad);

            SchoolFixture.Run(School.Program.ReceivePush);

            Assert.Matches(@"\[notification\] Иванов Пётр Сергеевич: .*сообщени", SchoolFixture.Printed.ToString());
        }

        [Fact]
        public async Task PushOfOnePassTellsOfThatPass()
        {
            await LogIn();
            SchoolFixture.Office("pass?userId=1");

            SchoolFixture.Run(School.Program.ReceivePush);

            Assert.Matches(@"\[notification\] Иванов Пётр Сергеевич: \[\d\d\.\d\d\.\d{4}\] Скуд: ", SchoolFixture.Printed.ToString());
        }

        [Fact]
        public async Task SyncRefusedOrOfflineStoresNothing()
        {
            await LogIn();
            await AppSetting.Get.dbClassAsync.DeleteAllAsync<Bill>();

            // A forged token is refused by the server; then activeNetwork is cleared to act as
            // offline while using the valid token.
            var refused = await AppSetting.Get.UpdateTable(new Bill(), new Dictionary<string, string> { { "userId", "1" }, { "token", "forged" } });
            AppSetting.activeNetwork = false;
            var offline = await AppSetting.Get.UpdateTable(new Bill(), new Dictionary<string, string> { { "userId", "1" }, { "token", AppSetting.Get.currentUser.Login.Token } });

            Assert.False(refused.needUpdate);
            Assert.False(offline.needUpdate);
            // Neither attempt may write bills into the table emptied above.
            Assert.Empty(await AppSetting.Get.dbClassAsync.Table<Bill>().ToListAsync());
        }
    }
}
