using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MobileApp;
using Xunit;
using static MobileApp.Entity;

namespace School.Tests
{
    /// <summary>Logging in, keeping accounts, and the table sync every job rests on.</summary>
    public class SyncTests : SchoolTest
    {
        [Fact]
        public async Task SCH_1_LogInStoresLoginPupilsAndLinks()
        {
            Server.On("User.Logins.get", q => q["password"] == "pw" ? new[] { new { Id = 7, Token = "tok", Type = 1 } } : (object)(401, "Неверный логин или пароль"));
            Server.On("User.User.get", q => new[] { new { Id = 1, Surname = "Иванов", FirstName = "Пётр", DepartmentId = 10 }, new { Id = 2, Surname = "Иванова", FirstName = "Анна", DepartmentId = 11 } });
            Server.On("User.Department.get", q => new[] { new { Id = 9 + int.Parse(q["userId"]), UserId = int.Parse(q["userId"]), InstituteId = 100 } });

            var refused = await AppSetting.Get.LogIn("ivanova", "bad");
            var status = await AppSetting.Get.LogIn("ivanova", "pw");

            Assert.True(refused.isHasError);
            Assert.Equal("Неверный логин или пароль", refused.GetDescription);
            Assert.False(status.isHasError);
            var login = await AppSetting.Get.dbClassAsync.Table<Logins>().FirstAsync();
            Assert.Equal(("ivanova", "pw", "tok", LoginType.Parent), (login.Login, login.Password, login.Token, login.Type));
            Assert.Equal(new[] { 1, 2 }, (await AppSetting.Get.dbClassAsync.Table<LoginToUser>().Where(x => x.LoginId == 7).ToListAsync()).Select(x => x.UserId));
            Assert.Equal((1, "tok", 10), (AppSetting.Get.currentUser.Id, AppSetting.Get.currentUser.Login.Token, AppSetting.Get.currentUser.Department.Id));
            Assert.Equal(new[] { "10", "11" }, Server.Asked.Where(x => x.method == "Department.Lesson.get").Select(x => x.query["departmentId"]));
        }

        [Fact]
        public async Task RemovingALoginDropsOnlyPupilsNoOtherLoginHolds()
        {
            await Pupil();
            await Store(new Logins { Id = 2, Token = "t2" }, new User { Id = 2, DepartmentId = 11 }, new Bill { Id = 5, UserId = 2 }, new Bill { Id = 6, UserId = 1 });
            await AppSetting.Get.dbClassAsync.InsertAllAsync(new[] { new LoginToUser { LoginId = 2, UserId = 1 }, new LoginToUser { LoginId = 2, UserId = 2 } });
            await AppSetting.Get.SetCurrentUser(2);

            await AppSetting.Get.RemoveLogin(new Logins { Id = 2 });

            Assert.Equal(new[] { 1 }, (await AppSetting.Get.dbClassAsync.Table<User>().ToListAsync()).Select(x => x.Id));
            Assert.Equal(new[] { 6 }, (await AppSetting.Get.dbClassAsync.Table<Bill>().ToListAsync()).Select(x => x.Id));
            Assert.Equal(1, AppSetting.Get.currentUser.Id);
        }

        [Fact]
        public async Task SyncAsksMethodWithQueryAndReplacesStoredRows()
        {
            string Reply(string type) => "{\"result\":[{\"Id\":5,\"UserId\":1,\"DateTime\":\"02.09.2025 8:05:00\",\"TypeKeyword\":\"" + type + "\"}],\"error\":{\"code\":200,\"description\":\"\"}}";
            Server.On("User.Skud.get", q => Reply("Entrance"));
            var parameters = new Dictionary<string, string> { { "userId", "1" }, { "token", "t1" }, { "lastId", "4" } };
            await AppSetting.Get.UpdateTable(new Skud(), parameters);
            Server.On("User.Skud.get", q => Reply("Exit"));

            var response = await AppSetting.Get.UpdateTable(new Skud(), parameters);

            Assert.True(response.needUpdate);
            var stored = Assert.Single(await AppSetting.Get.dbClassAsync.Table<Skud>().ToListAsync());
            Assert.Equal((new DateTime(2025, 9, 2, 8, 5, 0), "Exit"), (stored.DateTime, stored.TypeKeyword));
            Assert.Equal(parameters, Server.LastQuery("User.Skud.get"));
        }

        [Fact]
        public async Task SyncRefusedOrOfflineStoresNothing()
        {
            Server.On("User.Bill.get", q => (500, "Ошибка сервера"));
            var refused = await AppSetting.Get.UpdateTable(new Bill(), new Dictionary<string, string> { { "userId", "1" } });
            AppSetting.activeNetwork = false;
            Server.On("User.Bill.get", q => new[] { new { Id = 1, UserId = 1 } });
            var offline = await AppSetting.Get.UpdateTable(new Bill(), new Dictionary<string, string> { { "userId", "1" } });

            Assert.False(refused.needUpdate);
            Assert.False(offline.needUpdate);
            Assert.Single(Server.Asked);
            Assert.Empty(await AppSetting.Get.dbClassAsync.Table<Bill>().ToListAsync());
        }
    }
}
