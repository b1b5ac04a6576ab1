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
    private const string Iban = "BE68539007547034";

    [Fact]
    public void BANK_5_AccountDetailLoadsDetailsAndTheTimelinePageByPage() => Device.Run(async () =>
    {
        var (accounts, accountsFake) = FakeController.Create<IBankAccountController>();
        var (transactions, fake) = FakeController.Create<ITransactionsController>();
        accountsFake.On<GetBankAccountDetailsRequest>("GetBankAccountDetails", _ => new GetBankAccountDetailsResponse { ResultCode = GeneralResultCode.Success, AvailableBalance = 12 });
        fake.On<GetTransactionsRequest>("GetTransactions", request => new GetTransactionsResponse
            {
                ResultCode = GeneralResultCode.Success,
                MoreAvailable = request.PagePosition == 0,
                Transactions = Enumerable.Range(0, 2 - request.PagePosition).Select(index => (TransactionBaseModel)new TransactionStandardModel { HashedId = $"{request.PagePosition}-{index}", Amount = -5, CreditBankAccountNumber = "NL91ABNA0417164300" }).ToList()
            })
            .On<GetTransactionsInProgressRequest>("GetTransactionsInProgress", _ => new GetTransactionsInProgressResponse
            {
                ResultCode = GeneralResultCode.Success,
                Transactions = [new() { HashedID = "s", Type = TransactionInProgressType.WaitingForExecutionDate, Amount = 3, IsCancelable = true }, new() { HashedID = "q", Type = TransactionInProgressType.InQueueForExecution }, new() { HashedID = "d", Type = TransactionInProgressType.Deleted }]
            });
        var manager = new AccountDetailManager(new BankAccountService(null, null, null, null, accounts), new TransactionService(null, null, null, null, transactions))
        {
            SelectedAccount = new BankAccountModel { BankAccountNumberIban = Iban }
        };

        await manager.Init();

        Assert.Equal(12, manager.AccountDetails.AvailableBalance);
        Assert.Equal((2, true, true), (manager.Transactions.Count, manager.HasMoreTransactions, manager.Transactions[0].CanRepeat));
        var scheduled = Assert.Single(manager.ScheduledTransactions);
        Assert.Equal(("s", -3m, true), (scheduled.HashedId, scheduled.Amount, scheduled.CanCancel));
        Assert.Equal("q", Assert.Single(manager.TransactionsInProgress).HashedId);

        Assert.Single(await manager.GetNextTransactionsPage());
        Assert.Equal((3, false), (manager.Transactions.Count, manager.HasMoreTransactions));
        Assert.Empty(await manager.GetNextTransactionsPage());
    });

    [Fact]
    public async Task BANK_4_AccountsAreKeptUntilTheCacheIsCleared()
    {
        var (accounts, fake) = FakeController.Create<IBankAccountController>();
        fake.On<GetBankAccountsRequest>("GetBankAccounts", _ => new GetBankAccountsResponse
        {
            ResultCode = GeneralResultCode.Success,
            BankAccounts = [new() { BankAccountNumberIban = Iban, Category = BankAccountCategory.Checking }, new() { BankAccountNumberIban = "BE71096123456769", Category = BankAccountCategory.Saving }]
        });
        var service = new BankAccountService(null, null, null, null, accounts);

        Assert.Equal(2, (await service.GetAccounts()).Count());
        Assert.Equal("BE71096123456769", Assert.Single(await service.GetAccountsCached(BankAccountCategory.Saving)).BankAccountNumberIban);
        Assert.NotNull(await service.GetAccountByIban("be68 5390 0754 7034"));
        Assert.Single(fake.Calls);

        service.ClearCache();
        await service.GetAccountsCached();
        Assert.Equal(2, fake.Calls.Count);
    }

    [Fact]
    public async Task BANK_14_PersonalMessagesAreNarrowedToTheirStatus()
    {
        var (communication, fake) = FakeController.Create<ICommunicationController>();
        fake.On<GetPersonalCommunicationMessagesRequest>("GetPersonalCommunicationMessages", _ => new GetPersonalCommunicationMessagesResponse
        {
            ResultCode = GeneralResultCode.Success,
            PersonalCommunicationMessages = [new() { Status = CommunicationMessageStatus.Unread }, new() { Status = CommunicationMessageStatus.Read }, new() { Status = CommunicationMessageStatus.Deleted }]
        });
        var service = new CommunicationService(null, null, null, null, communication, null);

        Assert.Equal(2, (await service.GetPersonalMessages()).Response.PersonalCommunicationMessages.Count);
        Assert.Equal(1, await service.CountMessages(CommunicationMessageStatus.Unread));
    }

    [Fact]
    public async Task BANK_7_StoredTransfersAreCountedAndSelectable()
    {
        var (storedTransfers, fake) = FakeController.Create<IStoredTransfersController>();
        fake.On<GetStoredTransfersRequest>("GetStoredTransfers", _ => new GetStoredTransfersResponse
        {
            ResultCode = GeneralResultCode.Success,
            TransfersToSign = [new() { HashedId = "a", Amount = 5, Currency = "EUR" }, new() { HashedId = "b" }],
            TransfersToExecute = [new() { HashedId = "c" }]
        });
        var manager = new StoredTransferManager(new TransferService(null, null, null, null, null, storedTransfers));

        await manager.Init();

        Assert.Equal((2, 1, 0, 3), (manager.TransfersToSignCount, manager.TransfersToExecuteCount, manager.TransfersWaitingForSignatureCount, manager.TransfersActionsCount));
        var items = manager.MapStoredTransfers(manager.TransfersToSign, selectedHashedIds: ["b"]);
        Assert.Equal([false, true], items.Select(item => item.IsSelected));
        Assert.Equal("EUR 5,00", items[0].AmountDescription);
    }

    [Fact]
    public void BANK_7_OnlyAllowedSigningMethodsAreOffered()
    {
        var configuration = ScaSignProcessor.GetConfiguration(ScaSignType.Transfer,
        [
            new PkiScaAuthenticationConfigModel { ScaSigningPkiAuthenticationStatus = ScaSigningPkiAuthenticationStatus.Allowed },
            new UcrScaAuthenticationConfigModel { ScaSigningUcrAuthenticationStatus = ScaSigningUcrAuthenticationStatus.Allowed, CardList = [] },
            new ItsmeScaAuthenticationConfigModel { ScaSigningItsmeAuthenticationStatus = ScaSigningItsmeAuthenticationStatus.NotAllowed }
        ], null);

        Assert.Equal((true, false, false, 1), (configuration.CanSignPki, configuration.CanSignUcr, configuration.CanSignItsme, configuration.MethodCount));
    }

    [Fact]
    public void BANK_25_LogoutForgetsTheSessionAndIsPutOffWhileBlocked() => Device.Run(async () =>
    {
        var manager = new AccountManager(null) { Initialized = true };
        var services = new ServiceCollection().AddSingleton<IManager>(manager).BuildServiceProvider();
        DependencyUtils.RegisterServiceProvider(services);
        var session = new Session();
        session.SetSessionId("s-1");
        PreferencesUtils.Set("CurrentUser", new ZalriFen.Frontend.Shared.Modules.LoginPKI.Models.LoginUser());
        var (logout, fake) = FakeController.Create<ILogoutController>();
        var processor = new LogoutProcessor(logout, session, new BankApp.DevicePlatform(), new LogHandler(), services);

        InternalCommunicationUtil.Trigger(new BlockLogoutEvent());
        await processor.Logout(false, "timed out");
        Assert.Empty(fake.Calls);

        InternalCommunicationUtil.Trigger(new UnblockLogoutEvent());
        Assert.True(fake.Last<LogoutRequest>().IsForcedLogout);
        Assert.True(string.IsNullOrEmpty(session.SessionId));
        Assert.Null(BaseService.GetCurrentUser());
        Assert.False(manager.Initialized);
        GC.KeepAlive(processor);
    });

    [Fact]
    public async Task BANK_28_TheInactivityWarningLogsOutWhenTimeRunsOut()
    {
        var (logout, fake) = FakeController.Create<ILogoutProcessor>();
        var manager = new InactivityManager(null, logout);

        await manager.CountDown(1, CancellationToken.None);

        Assert.Equal(AppResources.inactivity_time_remaining_last_second, manager.TimeRemainingText);
        Assert.Equal("Logout", Assert.Single(fake.Calls).Method);
    }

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
