using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MobileApp;
using static MobileApp.Entity;

namespace School
{
    public static class Program
    {
        public static void Main()
        {
            Start();
            FormsDevice.Screen.Run(new App(), Console.In, Console.Out);
        }

        /// <summary>
        /// The device, and the platform's background receiver: each push that reaches the device (the screen's
        /// `push` command) renews the stored logins and asks the server for the events of their pupils.
        /// </summary>
        public static void Start()
        {
            FormsDevice.Device.Init("School");
            FormsDevice.Device.PushReceived += async _ => await ReceivePush();
        }

        /// <summary>What the Android head's BackgroundReceiver does on each wake-up, for every stored login.</summary>
        public static async Task ReceivePush()
        {
            if ((await AppSetting.Get.dbClassAsync.GetTableInfoAsync("Logins")).Count == 0)
                return;
            foreach (var login in await AppSetting.Get.dbClassAsync.Table<Logins>().ToArrayAsync())
            {
                var tokens = await AppSetting.Get.CheckUpdateToken(login.Login, login.Password, login.Token);
                if (tokens != null)
                {
                    AppSetting.callPushService = true;
                    await AppSetting.Get.UpdateTable(new Push(), new Dictionary<string, string> { { "tokens", tokens } });
                }
            }
        }
    }
}
