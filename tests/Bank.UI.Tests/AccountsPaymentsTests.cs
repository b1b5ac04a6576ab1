using Microsoft.Extensions.DependencyInjection;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Accounts.Details.Actions.DirectDebit;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Models.Payment;
using MobileApp.Shared.Models.Transfer;
using MobileApp.Shared.Services;
using MobileApp.Shared.Signers;
using MobileApp.Shared.ViewModels;
using MobileApp.Shared.ViewModels.Accounts.Creation;
using MobileApp.Shared.ViewModels.Accounts.Creation.KYC;
using MobileApp.Shared.ViewModels.Accounts.Details.Actions;
using MobileApp.Shared.ViewModels.Accounts.Details.Actions.DirectDebit;
using MobileApp.Shared.ViewModels.Accounts.Details.Actions.RecurringTransfers;
using MobileApp.Shared.ViewModels.Cards.Details.Actions;
using MobileApp.Shared.ViewModels.Payment.Details;
using MobileApp.Shared.ViewModels.Receiving;
using MobileApp.Shared.ViewModels.Transfer;
using MobileApp.Shared.ViewModels.Transfer.StoredTransfer;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Responses;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Enums;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Models;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Models;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Responses;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Interfaces;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Models;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Responses;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Responses;
using ZalriFen.Frontend.Shared.Modules.Qr.Responses;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Enums;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Models;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Response;
using ZalriFen.Frontend.Shared.Modules.Transfers.Response;
using Xunit;

/// <summary>
/// The accounts, cards, transfers, payment files and receiving pages' view models on the app's shell,
/// over the app's managers and fake services.
/// </summary>
public class AccountsPaymentsTests
{
    private const string Iban = "BE68539007547034";

    private static T Show<T>(IServiceProvider provider) where T : BaseViewModel
    {
        var model = provider.GetRequiredService<T>();
        model.OnAppearing(null).GetAwaiter().GetResult();
        return model;
    }

    private static async Task Confirm(BaseViewModel model)
    {
        model.Confirmation.ConfirmCommand.Execute(null);
        await Ui.Settle();
    }

    private static ControllerResult<T> Ok<T>(T response) => new() { Response = response };

    private static ControllerResult<T> Failed<T>(string message) => new() { HasError = true, Message = message };

    [Fact]
    public void BANK_5_AnAccountIsRenamed_ANameTooLongIsRefused() => Device.Run(async () =>
    {
        var account = new BankAccountModel { BankAccountNumberIban = Iban, UserDescription = "Daily", IsUserDescriptionModifiable = true };
        FakeController service = null;
        var provider = Ui.Start(services => service = services.Fake<IBankAccountService>()
            .On("GetAccountDetails", _ => Ok(new GetBankAccountDetailsResponse { BankAccount = account }))
            .On("ModifyBankAccountUserDescription", _ => Ok(new ModifyBankAccountUserDescriptionResponse())));
        provider.GetRequiredService<IAccountDetailManager>().SelectedAccount = account;
        var model = Show<AccountDetailActionBankAccountDetailsViewModel>(provider);

        await model.ModifyUserDescription(new string('x', 31));
        Assert.True(model.MessageHandler.IsVisible);
        Assert.DoesNotContain(service.Calls, call => call.Method == "ModifyBankAccountUserDescription");

        await model.ModifyUserDescription(" Holidays ");
        Assert.Equal("Holidays", account.UserDescription);
        Assert.False(model.MessageHandler.IsVisible);
    });

    [Theory]
    [InlineData(0, "BE71096123456769", "transfer_amount_placeholder")]
    [InlineData(10, null, "transfer_no_to_exception")]
    [InlineData(10, "BE71096123456769", null)]
    public void BANK_6_ATransferIsCheckedByTheBankOnlyOnceComplete(int amount, string to, string message) => Device.Run(async () =>
    {
        FakeController transfers = null;
        var provider = Ui.Start(services => transfers = services.Fake<ITransferService>()
            .On("CheckTransferSepa", _ => Ok(new CheckTransferSepaResponse { TransferHashedId = "t1" })));
        var model = provider.GetRequiredService<TransferOverviewViewModel>();
        model.TransferManager.FromAccount = new BankAccountModel { BankAccountNumberIban = Iban };
        model.TransferManager.Amount = amount;
        model.TransferManager.ToUnknown = to == null ? null : new() { Name = "Bob", BankAccountNumber = to };

        await model.ToSummaryCommand.ExecuteAsync(null);
        await Ui.Settle();

        Assert.Equal(message == null ? null : AppResources.ResourceManager.GetString(message), model.MessageHandler.IsVisible ? model.MessageHandler.Text : null);
        Assert.Equal(message == null, transfers.Calls.Any(call => call.Method == "CheckTransferSepa"));
        Assert.Equal(message == null, Shell.Current.CurrentState.Location.OriginalString.EndsWith("/TransferSummaryPage"));
    });

    [Theory]
    [InlineData("BE71 0961 2345 6767", "transfer_to_account_error_iban", false)]
    [InlineData("US12345678901234567890", "transfer_to_account_error_iban", false)]
    [InlineData("be71096123456769", null, true)]
    public void BANK_6_ANewReceiverNeedsAValidSepaAccount(string account, string error, bool canAdd) => Device.Run(async () =>
    {
        var model = Ui.Start(services => services.AddSingleton<MobileApp.Shared.Processors.ITransferToProcessor, MobileApp.Shared.Processors.TransferToProcessor>()).GetRequiredService<TransferToViewModel>();
        model.NameQuery = "Bob";
        model.MaskedAccountQuery = account;
        model.ValidateAccountQueryCommand.Execute(null);

        Assert.Equal(error == null ? null : AppResources.ResourceManager.GetString(error), model.AccountQueryError);
        Assert.Equal(canAdd, model.CanAddBeneficiary);
    });

    [Fact]
    public void BANK_7_TransfersToSignAreAllChosen_TheChosenOnesAreDeletedAfterConfirmation() => Device.Run(async () =>
    {
        var stored = new[] { new StoredTransferModel { HashedId = "a", Amount = 10, Currency = "EUR" }, new StoredTransferModel { HashedId = "b", Amount = 5, Currency = "EUR" } };
        FakeController transfers = null;
        var provider = Ui.Start(services => transfers = services.Fake<ITransferService>()
            .On("GetStoredTransfersToSign", _ => Ok(new GetStoredTransfersResponse { TransfersToSign = [.. stored] }))
            .On("DeleteStoredTransfers", _ => Ok(new DeleteStoredTransferResponse())));
        var model = Show<TransfersToSignViewModel>(provider);

        Assert.Equal(2, model.SelectedItems.Count);
        model.ToggleSelectionCommand.Execute(model.Items[1]);
        Assert.Equal(AppResources.stored_transfers_sign_list_confirm_single, model.ConfirmButtonText);
        Assert.Equal(DrameLix.Util.UtilFormatting.FormatAmount(10, "EUR"), model.TotalDescription);

        model.DeleteMultipleCommand.Execute(null);
        Assert.DoesNotContain(transfers.Calls, call => call.Method == "DeleteStoredTransfers");
        await Confirm(model);
        Assert.Equal(["a"], transfers.Last<string[]>());
    });

    [Theory]
    [InlineData(RecurringTransferFrequency.EveryAmountOfWeeks, "0", false)]
    [InlineData(RecurringTransferFrequency.EveryAmountOfMonths, "3", true)]
    [InlineData(RecurringTransferFrequency.Monthly, null, true)]
    public void BANK_8_AScheduleOfEverySoManyPeriodsNeedsANumber(RecurringTransferFrequency frequency, string amount, bool taken) => Device.Run(async () =>
    {
        var provider = Ui.Start(_ => { });
        var model = Show<AccountDetailActionRecurringTransferFrequencyViewModel>(provider);
        model.TapOptionCommand.Execute(frequency);
        model.XWeeksAmount = model.XMonthsAmount = amount;

        await model.ConfirmCommand.ExecuteAsync(null);

        Assert.Equal(taken ? frequency : null, provider.GetRequiredService<IRecurringTransferPeriodManager>().Frequency);
        Assert.Equal(!taken, model.MessageHandler.IsVisible);
    });

    [Fact]
    public void BANK_9_ADirectDebitIsRefusedForGood_TheSignerGetsTheChoice() => Device.Run(async () =>
    {
        var active = new DirectDebitModel { Number = "1", Status = DirectDebitStatus.Active, IsRefusalModifiable = true, BankAccount = new() { BankAccountNumberIban = Iban } };
        var provider = Ui.Start(services =>
        {
            services.Fake<IBankAccountService>().On("GetAccountsCached", _ => new[] { new BankAccountModel { BankAccountNumberIban = Iban } }.AsEnumerable());
            services.Fake<IDirectDebitService>().On("GetDirectDebits", _ => new List<DirectDebitModel> { active, new() { Number = "2", Status = DirectDebitStatus.Ended } });
        });
        var signer = FakeController.Create<IDirectDebitSigner>();
        var list = Show<AccountDetailActionDirectDebitListViewModel>(provider);
        Assert.IsType<DirectDebitListTransfersGroupHeader>(list.Items[0]);
        Assert.Same(active, list.Items[1]);
        list.ActiveSelected = false;
        Assert.Equal("2", Assert.IsType<DirectDebitModel>(list.Items[1]).Number);

        provider.GetRequiredService<IDirectDebitManager>().SelectedDirectDebit = active;
        await Show<AccountDetailActionDirectDebitDetailViewModel>(provider).StartSignCommand.ExecuteAsync(null);
        await provider.GetRequiredService<AccountDetailActionDirectDebitRefuseViewModel>().GoToSummaryCommand.ExecuteAsync(DirectDebitRefusalStatus.RefuseAll);
        await new AccountDetailActionDirectDebitOverviewViewModel(provider.GetRequiredService<IDirectDebitManager>(), signer.Controller).StartSignCommand.ExecuteAsync(null);

        Assert.Equal(["Prepare", "StartSigning"], signer.Fake.Calls.Select(call => call.Method));
        Assert.Equal(DirectDebitRefusalStatus.RefuseAll, provider.GetRequiredService<IDirectDebitManager>().RefuseStatus);
    });

    [Theory]
    [InlineData(0, 3, true)]
    [InlineData(0, 0, false)]
    [InlineData(-1, 3, false)]
    public void BANK_11_ACardIsOpenedToTheWorldForAPeriodWithinTheBounds(int startDays, int lengthDays, bool valid) => Device.Run(async () =>
    {
        var provider = Ui.Start(_ => { });
        provider.GetRequiredService<ICardManager>().SelectedCard = new DebitCardInfoModel { Pan = "6703000000000001", ActivationMaestroGlobalPeriodMin = 1, ActivationMaestroGlobalPeriodMax = 30 };
        var model = Show<CardInternationalUsePeriodViewModel>(provider);
        model.Start = DateTime.Today.AddDays(startDays);
        model.End = model.Start.AddDays(lengthDays);

        Assert.Equal(valid, model.IsPeriodValid);
    });

    [Fact]
    public void BANK_22_AnAccountReceivesByATransferQrCode() => Device.Run(async () =>
    {
        FakeController qr = null;
        var provider = Ui.Start(services =>
        {
            services.Fake<IMobilePaymentService>().On("StartMobilePayment", _ => Ok(new StartMobilePaymentResponse { BankAccounts = [new() { BankAccountNumber = Iban }], Cards = [] }));
            qr = services.Fake<IQrService>().On("GenerateQr", _ => Ok(new GenerateQrCodeResponse { QrCode = [1, 2] }));
        });
        await provider.GetRequiredService<IReceiveManager>().StartReceiving();
        var selection = Show<ReceiveCardOrAccountSelectionViewModel>(provider);
        Assert.IsType<ListLabel>(selection.Items.First());

        selection.SelectedItem = selection.Items.OfType<MobilePaymentBankAccountModel>().Single();
        await selection.SelectItemCommand.ExecuteAsync(null);
        var model = Show<ReceiveQrViewModel>(provider);

        Assert.Equal(Iban, qr.Calls.Single().Request);
        Assert.Equal([1, 2], model.ReceiveManager.QrCode);
        Assert.Equal(AppResources.receive_info, model.EPCInfoMessage);
    });

    [Fact]
    public void BANK_23_APaymentFileShowsItsChecks_AFailedDeleteSaysWhy() => Device.Run(async () =>
    {
        var file = new PaymentFileModel { HashedId = "f1", Type = ZalriFen.Frontend.Shared.Modules.PaymentFiles.Enums.PaymentFileType.Transfers, CountTransactions = 3 };
        var provider = Ui.Start(services => services.Fake<IPaymentService>()
            .On("GetPaymentFileDetail", _ => Ok(new GetPaymentFileDetailResponse { PaymentFileDetail = new() { Validations = [new() { Type = ZalriFen.Frontend.Shared.Modules.PaymentFiles.Enums.PaymentFileValidationType.Error }], Subsets = [new() { Name = "s" }] } }))
            .On("DeletePaymentFiles", _ => Failed<DeletePaymentFilesResponse>("locked")));
        provider.GetRequiredService<IPaymentFileManager>().SelectedPaymentFile = new PaymentFileModelListItem(file);
        var model = Show<PaymentFilesDetailViewModel>(provider);

        Assert.Equal(AppResources.paymentfiles_paymentfile_error, model.StatusDescription);
        Assert.Same(file, Assert.Single(model.PaymentFileSubsets).PaymentFile);
        Assert.Equal(string.Format(AppResources.paymentfiles_paymentfile_sign_transfers, 3), model.SignTransfersButtonText);

        model.DeleteCommand.Execute("f1");
        await Confirm(model);
        Assert.Equal("locked", model.MessageHandler.Text);
        Assert.False(model.IsDeleting);
    });

    [Fact]
    public void BANK_18_IncomeSourcesNeedAChoice_AFailedSaveOfTheAnswersStopsTheFlow() => Device.Run(async () =>
    {
        var salary = new IncomeSourceModel { Description = "Salary" };
        var provider = Ui.Start(services => services.Fake<IOnboardingService>()
            .On("GetIncomeSources", _ => new List<IIncomeSource> { salary, new IncomeSourceModel { Description = "Rent" } })
            .On("SaveKyc", _ => Failed<SetKycConfigResponse>("try later")));
        var manager = provider.GetRequiredService<IAccountCreationManager>();
        var sources = Show<KycIncomeSourceViewModel>(provider);
        Assert.False(sources.NextCommand.CanExecute(null));

        sources.SelectedIncomeSource = sources.IncomeSources[0];
        sources.SelectIncomeSourceCommand.Execute(null);
        await sources.NextCommand.ExecuteAsync(null);
        Assert.Equal([salary], manager.KYC.IncomeSources);

        manager.IsKycRequired = true;
        var correctness = Show<AccountCreationCorrectnessViewModel>(provider);
        var progress = manager.Progress;
        await correctness.ConfirmCommand.ExecuteAsync(null);
        Assert.Equal("try later", correctness.MessageHandler.Text);
        Assert.Equal(progress, manager.Progress);
    });
}
