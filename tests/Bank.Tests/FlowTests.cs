using DrameLix;
using DrameLix.App;
using DrameLix.Camera;
using DrameLix.Communication;
using DrameLix.Communication.Http;
using DrameLix.Logging;
using DrameLix.Session;
using DrameLix.Util;
using Microsoft.Extensions.DependencyInjection;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Authentication;
using MobileApp.Shared.Models.InternalCommunication.App;
using MobileApp.Shared.Processors;
using MobileApp.Shared.Services;
using MobileApp.Shared.Utils;
using NorroTor;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Communication.Response.Enums;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Interfaces;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Requests;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Responses;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;
using ZalriFen.Frontend.Shared.Modules.Communication.Enums;
using ZalriFen.Frontend.Shared.Modules.Communication.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Communication.Models;
using ZalriFen.Frontend.Shared.Modules.Communication.Request;
using ZalriFen.Frontend.Shared.Modules.Communication.Response;
using ZalriFen.Frontend.Shared.Modules.Logout.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Logout.Requests;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Interfaces;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Models;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Request;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Response;
using ZalriFen.Frontend.Shared.Modules.Transactions.Enum;
using ZalriFen.Frontend.Shared.Modules.Transactions.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Transactions.Models;
using ZalriFen.Frontend.Shared.Modules.Transactions.Request;
using ZalriFen.Frontend.Shared.Modules.Transactions.Response;
using Xunit;

public class FlowTests
{
    [Fact]
    public void EveryLayerOfTheAppResolvesFromItsRegistrations() => Device.Run(async () =>
    {
        var services = new ServiceCollection()
            .AddSingleton<IPlatform>(new BankApp.DevicePlatform())
            .AddSingleton<ILogHandler, LogHandler>()
            .AddSingleton(Device.SecurityApi)
            .AddSingleton<ISession, Session>()
            .AddSingleton(new MobileHttpConfig())
            .AddSingleton(FakeController.Create<IWebApiClient>().Controller)
            .AddSingleton(FakeController.Create<IAppManager>().Controller)
            .AddSingleton(FakeController.Create<ICameraManager>().Controller)
            .AddControllers(false).AddProcessors(false).AddServices().AddManagers().AddSigners();
        using var provider = services.BuildServiceProvider(new ServiceProviderOptions { ValidateOnBuild = true });

        var layers = new[] { "Managers", "Services", "Signers", "Processors" }.Select(layer => "MobileApp.Shared." + layer).ToHashSet();
        var skipped = new[] { "IManager", "IStatementManager", "IBaseTransferManager", "ISigner", "IScaSigner" };
        var interfaces = typeof(IManager).Assembly.GetTypes().Where(type => type.IsInterface && layers.Contains(type.Namespace) && !skipped.Contains(type.Name)).ToList();

        Assert.InRange(interfaces.Count, 95, 110);
        Assert.All(interfaces, type => Assert.NotNull(provider.GetService(type)));
        Assert.All(Enum.GetValues<ScaSignType>(), type => Assert.NotNull(provider.GetRequiredService<IScaSignProcessor>().GetSigner(type)));
    });
}
