using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MobileApp;
using MobileApp.ViewModels;
using Xunit;
using static MobileApp.Entity;

namespace School.Tests
{
    /// <summary>The canteen account, the school entry log, the home page, school card, pushes and chat.</summary>
    public class AccountTests : SchoolTest
    {
        static readonly DateTime Day = new DateTime(2025, 9, 9);

        [Fact]
        public async Task SCH_4_CanteenListsChargesNegativeAndTopUpsAndSyncsFromTheLastIds()
        {
            await Pupil();
            await Store(new FoodTransaction { Id = 11, UserId = 1, Sum = 120, Subsidy = 50, MenuId = 7, ProcessingDate = Day.AddHours(12), Active = true },
                new FoodTransaction { Id = 12, UserId = 1, CardId = 5, Sum = 40, ProcessingDate = Day.AddHours(10), Active = true },
                new FoodTransaction { Id = 13, UserId = 1, Sum = 99, ProcessingDate = Day, Active = false },
                new BillReplenishment { Id = 21, UserId = 1, Sum = 500, CreatedDate = Day.AddDays(-1) });
            MainPageShell();

            var vm = new FoodModel();
            await Until(() => Server.LastQuery("User.FoodTransaction.get") != null && !vm.IsLoad);

            Assert.Equal(new[] { "08.09:500", "09.09:-120,-40" }, vm.Data.OrderBy(g => g.Name).Select(g => g.Name.ToString("dd.MM") + ":" + string.Join(",", g.MyItem.Select(x => x.Sum))));
            Assert.Equal(("12", "21"), (Server.LastQuery("User.FoodTransaction.get")["lastId"], Server.LastQuery("User.BillReplenishment.get")["lastId"]));
        }

        [Fact]
        public async Task SCH_5_EntryLogDropsRepeatedPassesAndFetchesTheNewOnes()
        {
            await Pupil();
            await Store(new Skud { Id = 5, UserId = 1, DateTime = Day.AddHours(8), TypeKeyword = "Entrance" },
                new Skud { Id = 6, UserId = 1, DateTime = Day.AddHours(8), TypeKeyword = "Entrance" });
            Server.On("User.Skud.get", q => int.Parse(q["lastId"]) < 7 ? new[] { new { Id = 7, UserId = 1, DateTime = Day.AddHours(14), TypeKeyword = "Exit" } } : new object[0]);

            var vm = new SkudModel();
            await Until(() => vm.allSkud?.Count == 2 && !vm.IsBusy);

            Assert.Equal("5", Server.LastQuery("User.Skud.get")["lastId"]);
            Assert.Equal(new[] { 5, 7 }, vm.allSkud.Select(x => x.Id));
        }

        [Theory]
        [InlineData(LoginType.Parent, "Каникулы,Собрание")]
        [InlineData(LoginType.Child, "Каникулы")]
        public async Task SCH_6_HomeShowsBalancesAndTheNewsTheLoginMaySee(LoginType type, string news)
        {
            await Pupil(type);
            await Store(new Bill { Id = 1, UserId = 1, BillType = "Buffet", Balance = 150 }, new Bill { Id = 2, UserId = 1, BillType = "Diningroom", Balance = 80 },
                new News { Id = 1001, NewsId = 1, UserId = 1, Visible = 1, IsParent = 1, Title = "Собрание", StartDate = Day },
                new News { Id = 2001, NewsId = 2, UserId = 1, Visible = 1, Title = "Каникулы", StartDate = Day.AddDays(1) },
                new News { Id = 3001, NewsId = 3, UserId = 1, Visible = 0, Title = "Черновик" });

            var vm = new HomeViewModel();
            await Until(() => vm.Profiles != null && !vm.IsBusy);
            await vm.FillDataNews();

            var profile = Assert.Single(vm.Profiles);
            Assert.Equal(("ИП", "5 А", 150.0, 80.0), (profile.ShortName, profile.DepartmentTitle, profile.BuffetMoney, profile.DiningroomMoney));
            Assert.Equal(news, string.Join(",", vm.allNews.Select(x => x.Title)));
        }

        [Fact]
        public async Task SCH_8_SchoolCardComesForThePupilsSchool()
        {
            await Pupil();
            Server.On("school.view.get", q => new[] { new { info = new { FullTitle = "МБОУ Школа № 1", Director = "Петрова" } } });

            var vm = new SchoolViewModel();
            vm.Init();
            await Until(() => vm.SchoolLoad);

            Assert.Equal("МБОУ Школа № 1", vm.school_list.Single().info.FullTitle);
            Assert.Equal(("t1", "100"), (Server.LastQuery("school.view.get")["token"], Server.LastQuery("school.view.get")["instituteId"]));
        }

        [Theory]
        [InlineData(true, 1)]
        [InlineData(false, 0)]
        public async Task SCH_9_PushFetchesNewPassesAndNotifiesWhenTheChildsSettingAllows(bool skudNotify, int shown)
        {
            await Pupil();
            var today = DateTime.Now.Date;
            await Store(new Subscribe { Id = 1, UserId = 1, StartDate = today.AddDays(-1), StopDate = today.AddDays(30) },
                new Skud { Id = 5, UserId = 1, DateTime = Day.AddHours(8), TypeKeyword = "Entrance" });
            await AppSetting.Get.dbClassAsync.InsertAsync(new NotifySettings { Id = 0, UserId = 1, SkudNotify = skudNotify });
            Server.On("Push.Push.get", q => new[] { new { Id = 9, UserId = 1, Type = "Skud" } });
            Server.On("User.Skud.get", q => new[] { new { Id = 9, UserId = 1, DateTime = Day.AddDays(1).AddHours(8).AddMinutes(5), TypeKeyword = "Entrance" } });

            // On the device's main thread, until the notifications it posts there are shown.
            FormsDevice.Device.Run(() => AppSetting.Get.UpdateTable(new Push(), new Dictionary<string, string> { { "tokens", "t1" } }));

            Assert.Equal("5", Server.LastQuery("User.Skud.get")["lastId"]);
            Assert.Equal(2, await AppSetting.Get.dbClassAsync.Table<Skud>().CountAsync());
            Assert.Equal(Enumerable.Repeat(("Иванов Пётр", "[10.09.2025] Скуд: Вход в 08:05\n"), shown), TestNotifications.Shown);
        }

        [Fact]
        public async Task SCH_11_ChatsOfThePupilWithUnreadCount()
        {
            await Pupil();
            await Store(new Chat { Id = 1, UserId = 1, PeerId = 77, LastMessageId = 3 }, new Chat { Id = 2, UserId = 2, PeerId = 78 },
                new CMessage { Id = 3, ChatId = 1, Type = "Unread" }, new CMessage { Id = 2, ChatId = 1, Type = "Readed" });

            var vm = new ChatModel { СycleUpdate = false };
            await Until(() => vm.allChat != null && Server.LastQuery("User.CMessage.get") != null && !vm.IsLoad);

            var chat = Assert.Single(vm.allChat);
            Assert.Equal((1, 1, 3), (chat.Id, chat.NotReadCount, chat.LastMessage.Id));
        }
    }
}
