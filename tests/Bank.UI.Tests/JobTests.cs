using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Mvvm;
using MobileApp.Shared.Services;
using MobileApp.Shared.ViewModels.Accounts.Details.Actions;
using MobileApp.Shared.ViewModels.Accounts.Details.Actions.DirectDebit;
using MobileApp.Shared.ViewModels.Accounts.Details.Actions.RecurringTransfers;
using MobileApp.Shared.Signers;
using MobileApp.Shared.ViewModels.Authentication;
using MobileApp.Shared.ViewModels.Investments;
using MobileApp.Shared.ViewModels.Loans;
using MobileApp.Shared.Models.Accounts.Creation;
using MobileApp.Shared.ViewModels.Cards.Details;
using MobileApp.Shared.ViewModels.Cards.Details.Actions;
using MobileApp.Shared.ViewModels.Communication.Documents;
using MobileApp.Shared.ViewModels.Communication.Messages;
using MobileApp.Shared.ViewModels.Communication.Office;
using MobileApp.Shared.ViewModels.Profile.Beneficiaries;
using MobileApp.Shared.ViewModels.Login;
using MobileApp.Shared.ViewModels.Main;
using MobileApp.Shared.ViewModels.ScaSigning;
using MobileApp.Shared.ViewModels.Transfer;
using MobileApp.Shared.ViewModels.Transfer.StoredTransfer;
using MobileApp.Shared.Views.Phone.Common;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.BankSwitch.Enums;
using ZalriFen.Frontend.Shared.Modules.BankSwitch.Models;
using ZalriFen.Frontend.Shared.Modules.Investments.Models;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;
using ZalriFen.Frontend.Shared.Modules.Communication.Enums;
using ZalriFen.Frontend.Shared.Modules.Communication.Models;
using ZalriFen.Frontend.Shared.Modules.Documents.Enums;
using ZalriFen.Frontend.Shared.Modules.Documents.Models;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Enums;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Models;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Models;
using Xunit;

/// <summary>
/// The bank app's jobs BANK-1 … BANK-28, each through the app's own pages, view models, managers and services as the
/// head joins them, over its controllers and WebApiClient to the stand-in bank server (stubs/BankServer).
/// </summary>
public class JobTests
{
    [Fact]
    public void BANK_1_TheAppOpensAnEncryptedSessionAndShowsTheLogIn() => Device.Run(async () =>
    {
        var login = await Bank.StartApp();

        Assert.False(login.HasUsers);
        Assert.True(login.CanRegister);
    });

    [Fact]
    public void BANK_2_ADeviceEnrolledWithTheLettersCodesAndConfirmedInWebBankingShowsItsUser() => Device.Run(async () =>
    {
        var login = await Bank.Enrol();

        Assert.Equal("Ana Peeters", login.SelectedUser.Name);
    });

    [Fact]
    public void BANK_3_ThePinOfTheEnrolmentLogsIn() => Device.Run(() => Bank.LogIn());

    [Fact]
    public void BANK_4_TheProductsTabShowsWhatTheCustomerHas() => Device.Run(async () =>
    {
        await Bank.LogIn();
        var services = Assert.IsType<ServicesViewModel>(Ui.Current.BindingContext);
        await Until(() => services.ProductsInitialized);

        Assert.Equal((AppResources.services_accounts_count, AppResources.services_loans_one), (services.AccountsDescription, services.LoansDescription));
        var accounts = await Bank.Next<AccountsListViewModel>(services.ToAccountsCommand);
        await Until(() => accounts.Items.Count() > 1);
        Assert.Equal(6, accounts.Items.Count());
    });

    [Fact]
    public void BANK_5_AnAccountShowsItsDetailsAndKeepsTheNameGivenToIt() => Device.Run(async () =>
    {
        await Bank.LogIn();
        var details = await OpenAccount("Zichtrekening");

        Assert.Equal("Ana Peeters", details.AccountDetailManager.AccountDetails.BankAccount.NameHolder);
        await details.ModifyUserDescription("Dagelijks");
        await Bank.Get<IAccountDetailManager>().InitAccountDetails();
        Assert.Equal("Dagelijks", details.AccountDetailManager.AccountDetails.BankAccount.UserDescription);
    });

    [Fact]
    public void BANK_6_ATransferEnteredCheckedAndSignedIsBooked() => Device.Run(async () =>
    {
        await Bank.LogIn();
        var before = await Balance("Zichtrekening");
        var transfer = await Bank.Next<TransferOverviewViewModel>(Bank.Get<PaymentsViewModel>().GoToTransferCommand);
        transfer.TransferManager.Amount = 25;
        transfer.TransferManager.ToBeneficiary = transfer.TransferManager.Beneficiaries.SelectMany(group => group).Single(b => b.Name == "Jan Janssens");
        transfer.TransferManager.Statement = "Concert";

        await transfer.ToSummaryCommand.ExecuteAsync(null);
        await ConfirmPayeeWarning();
        var summary = await Bank.Shown<TransferSummaryViewModel>();
        await summary.StartSignCommand.ExecuteAsync(null);
        await SignWithPin();

        Assert.IsType<ConfirmationPage>(Ui.Current);
        Assert.Equal(before - 25, await Balance("Zichtrekening"));
    });

    [Fact]
    public void BANK_7_AStoredTransferIsSignedWithTheCardReader() => Device.Run(async () =>
    {
        await Bank.LogIn();
        var before = await Balance("Zichtrekening");
        var list = await Bank.Next<TransfersToSignViewModel>(Bank.Get<PaymentsViewModel>().GoToTransfersCommand);
        var stored = list.Items.Single(item => item.Item.BankAccountCredit.Name == "Jan Janssens");
        Assert.Equal([stored], list.SelectedItems);

        await list.ConfirmCommand.ExecuteAsync(null);
        var methods = await Bank.Shown<SignMethodSelectionViewModel>();
        await methods.SignUcrCommand.ExecuteAsync(null);
        var cards = await Bank.Shown<UcrSelectionViewModel>();
        cards.SelectedCard = cards.Cards.First();
        var mark = Bank.Mark;
        await cards.SelectCardCommand.ExecuteAsync(null);
        var reader = await Bank.Shown<UcrSignViewModel>();
        foreach (var digit in await Bank.Last(mark, "[card reader]"))
        {
            reader.HitKeyCommand.Execute(digit.ToString());
        }

        await reader.ConfirmResponseCommand.ExecuteAsync(null);
        await Ui.Settle();
        Assert.IsType<ConfirmationPage>(Ui.Current);
        Assert.Equal(before - stored.Item.Amount, await Balance("Zichtrekening"));
    });

    [Fact]
    public void BANK_8_AStandingOrderIsStoppedOnceSigned() => Device.Run(async () =>
    {
        await Bank.LogIn();
        var list = await Bank.Next<AccountDetailActionRecurringTransferListViewModel>(Bank.Get<PaymentsViewModel>().GoToRecurringTransfersCommand);
        await Until(() => list.Items?.OfType<RecurringTransferModel>().Any() == true);
        list.SelectedItem = list.Items.OfType<RecurringTransferModel>().Single(order => order.TransferCredit.Name == "Immo Kouter NV");

        var detail = await Bank.Next<AccountDetailActionRecurringTransferDetailViewModel>(list.SelectionChangedCommand);
        var summary = await Bank.Next<AccountDetailActionRecurringTransferSummaryViewModel>(detail.DeleteCommand);
        await summary.StartSignCommand.ExecuteAsync(null);
        await Bank.Type(await Bank.Shown<AuthenticationViewModel>(), Bank.Pin);

        var orders = await Bank.Get<IRecurringTransferService>().GetRecurringTransfers((await Bank.Get<IBankAccountService>().GetAccounts()).Select(a => a.BankAccountNumberIban).ToList());
        Assert.Empty(orders.Response.RecurringTransfers);
    });

    [Fact]
    public void BANK_9_ADirectDebitIsRefusedForGoodOnceSigned() => Device.Run(async () =>
    {
        await Bank.LogIn();
        var list = await Bank.Next<AccountDetailActionDirectDebitListViewModel>(Bank.Get<PaymentsViewModel>().GoToDirectDebitsCommand);
        await Until(() => list.Items?.OfType<DirectDebitModel>().Any() == true);
        list.SelectedItem = list.Items.OfType<DirectDebitModel>().Single(debit => debit.Creditor.Name == "Luminus Energie");

        var detail = await Bank.Next<AccountDetailActionDirectDebitDetailViewModel>(list.SelectionChangedCommand);
        var refuse = await Bank.Next<AccountDetailActionDirectDebitRefuseViewModel>(detail.StartSignCommand);
        var overview = await Bank.Next<AccountDetailActionDirectDebitOverviewViewModel, DirectDebitRefusalStatus>(refuse.GoToSummaryCommand, DirectDebitRefusalStatus.RefuseAll);
        await overview.StartSignCommand.ExecuteAsync(null);
        await Bank.Type(await Bank.Shown<AuthenticationViewModel>(), Bank.Pin);

        var debits = await Bank.Get<IDirectDebitService>().GetDirectDebits((await Bank.Get<IBankAccountService>().GetAccounts()).First(a => a.TypeDescription == "Zichtrekening").BankAccountNumberIban);
        Assert.Equal(DirectDebitRefusalStatus.RefuseAll, debits.Single(debit => debit.Creditor.Name == "Luminus Energie").RefusalStatus);
    });

    [Fact]
    public void BANK_10_AScheduledPaymentIsCancelledOnceSigned() => Device.Run(async () =>
    {
        await Bank.LogIn();
        var details = await OpenAccount("Zichtrekening");
        await details.AccountDetailManager.InitTransactionsInProgress();
        var scheduled = Assert.Single(details.AccountDetailManager.ScheduledTransactions);

        var signer = Bank.Get<IScheduledTransactionCancelSigner>();
        signer.Prepare(scheduled);
        await signer.StartSigning();
        await Bank.Type(await Bank.Shown<AuthenticationViewModel>(), Bank.Pin);

        await details.AccountDetailManager.InitTransactionsInProgress();
        Assert.Empty(details.AccountDetailManager.ScheduledTransactions);
    });

    [Fact]
    public void BANK_11_ACardGetsTheLimitsChosenOnceSigned() => Device.Run(async () =>
    {
        await Bank.LogIn();
        var cards = await Bank.Next<CardsListViewModel>(Bank.Get<ServicesViewModel>().ToCardsCommand);
        await Until(() => cards.Items.Any());
        await cards.SelectCommand.ExecuteAsync(cards.Items.OfType<DebitCardInfoModel>().First());
        var detail = await Bank.Shown<CardDetailViewModel>();

        var limits = await Bank.Next<CardLimitsViewModel>(detail.LimitsCommand);
        await Until(() => limits.PaymentLimits.Count == 3);
        limits.SelectedItem = limits.PaymentLimits.Single(limit => limit.Text.StartsWith("Plus"));
        await limits.SelectPaymentLimitCommand.ExecuteAsync(null);
        limits.Confirmation.ConfirmCommand.Execute(null);
        await Bank.Type(await Bank.Shown<AuthenticationViewModel>(), Bank.Pin);

        Bank.Get<ICardService>().ClearCache();
        Assert.Equal(5000, ((DebitCardInfoModel)(await Bank.Get<ICardService>().GetCards()).First(card => card is DebitCardInfoModel)).WeeklyLimitPos);
    });

    [Fact]
    public void BANK_12_ANewPayeeIsCheckedBeforeItIsKept() => Device.Run(async () =>
    {
        await Bank.LogIn();
        var list = await Bank.Next<ProfileBeneficiaryListViewModel>(Bank.Get<ProfileViewModel>().ToBeneficiariesCommand);
        var edit = await Bank.Next<ProfileBeneficiaryEditViewModel>(list.AddCommand);
        edit.NameQuery = "Bart Claes";
        edit.MaskedAccountQuery = "BE71 0961 2345 6767";
        await edit.ConfirmCommand.ExecuteAsync(null);
        Assert.Equal(0, (await Bank.Get<IBeneficiaryService>().GetSepaBeneficiaries()).Beneficiaries.Count(b => b.Name == "Bart Claes"));

        edit.MaskedAccountQuery = "DE89 3704 0044 0532 0130 00";
        await edit.ConfirmCommand.ExecuteAsync(null);
        Assert.Equal("DE89370400440532013000", (await Bank.Get<IBeneficiaryService>().GetSepaBeneficiaries()).Beneficiaries.Single(b => b.Name == "Bart Claes").BankAccountNumber);
    });

    [Fact]
    public void BANK_13_ADocumentToSignIsSignedAndMovesToTheArchive() => Device.Run(async () =>
    {
        await Bank.LogIn();
        var list = await Bank.Next<DocumentListViewModel>(Bank.Get<CommunicationViewModel>().ViewDocumentsCommand);
        await Until(() => list.SignDocumentsList.Count == 1);
        list.SelectedItem = list.SignDocumentsList.Single();

        var detail = await Bank.Next<DocumentDetailViewModel>(list.SelectionChangedCommand);
        Assert.Equal("Kredietaanbod renovatie", detail.Title);
        await detail.SignCommand.ExecuteAsync(null);
        await Bank.Type(await Bank.Shown<AuthenticationViewModel>(), Bank.Pin);

        var archive = (await Bank.Get<IDocumentService>().GetDocumentsHistory()).Response.Documents;
        Assert.Equal(SignDocumentRequestStatus.FullySigned, archive.Single(d => d.Name == "Kredietaanbod renovatie").SignDocumentRequestStatus);
    });

    [Fact]
    public void BANK_14_AnOpenedMessageShowsItsTextAndIsReadThen() => Device.Run(async () =>
    {
        await Bank.LogIn();
        var list = await Bank.Next<MessageListViewModel>(Bank.Get<CommunicationViewModel>().ViewMessagesCommand);
        await Until(() => list.Messages.Count == 2);
        list.MessageManager.SelectedMessage = list.Messages.Single(m => m.Status == CommunicationMessageStatus.Unread);

        var detail = await Bank.Next<MessageDetailViewModel>(list.SelectionChangedCommand);
        Assert.Contains("Your new bank card is on its way", detail.HtmlContent);

        Assert.Equal(0, await Bank.Get<ICommunicationService>().CountMessages(CommunicationMessageStatus.Unread));
    });

    [Fact]
    public void BANK_15_TheCustomersOfficeIsShown_ASearchFindsOthers() => Device.Run(async () =>
    {
        await Bank.LogIn();
        var offices = await Bank.Next<OfficeListViewModel>(Bank.Get<CommunicationViewModel>().ViewMyOfficesCommand);
        await Until(() => offices.MyOffices.Any());
        Assert.Equal("Gent Kouter", offices.MyOffices.Single().Name);

        var search = await Bank.Next<OfficeSearchViewModel>(offices.SearchCommand);
        search.SearchTerm = "3000";
        await search.SearchCommand.ExecuteAsync(null);
        Assert.Equal("Leuven Ladeuze", search.Offices.Single().Name);
    });

    [Fact]
    public void BANK_16_ThePensionSavingsCeilingIsRaisedOnceSigned() => Device.Run(async () =>
    {
        await Bank.LogIn();
        var investments = await Bank.Next<InvestmentsViewModel>(Bank.Get<ServicesViewModel>().ToInvestmentsCommand);
        await Until(() => investments.Items.Any());
        var pension = investments.Items.OfType<MobileApp.Shared.Models.Common.SelectableListItem<InvestmentBankAccountInfoModel>>().Single(item => item.Item.BankAccountCategory == BankAccountCategory.Pension);
        await investments.SelectCommand.ExecuteAsync(pension);
        var account = await Bank.Shown<InvestmentAccountDetailViewModel>();
        await Until(() => account.FiscalInfo != null);

        var ceiling = await Bank.Next<InvestmentFiscalCeilingViewModel>(account.ToFiscalCeilingCommand);
        await Until(() => ceiling.FiscalInfo != null);
        ceiling.SelectElevationCommand.Execute(null);
        await ceiling.ConfirmCommand.ExecuteAsync(null);
        await Bank.Type(await Bank.Shown<AuthenticationViewModel>(), Bank.Pin);

        var info = await Bank.Get<IBankAccountService>().GetFiscalCeilingInfo(pension.Item.BankAccountNumber);
        Assert.False(info.CanEditFiscalCeiling);
        Assert.Equal(info.RaisedCeiling - 500, info.MaximumAmountToBeDeposited);
    });

    [Fact]
    public void BANK_17_TheLoansAreListedWithTheirBalance() => Device.Run(async () =>
    {
        await Bank.LogIn();
        var loans = await Bank.Next<LoansListViewModel>(Bank.Get<ServicesViewModel>().ToLoansCommand);
        await Until(() => loans.Loans.Any());

        var loan = Assert.Single(loans.Loans.OfType<MobileApp.Shared.Models.Common.SelectableListItem<BankAccountModel>>());
        Assert.Equal((BankAccountCategory.Loan, -148250m), (loan.Item.Category, loan.Item.Balance));
    });

    [Fact]
    public void BANK_18_ANewAccountIsOpenedAfterTheIncomeQuestionsAndASignature() => Device.Run(async () =>
    {
        await Bank.LogIn();
        var creation = Bank.Get<IAccountCreationManager>();
        await creation.InitAccountTypes();
        Assert.True(creation.IsKycRequired);

        var onboarding = Bank.Get<IOnboardingService>();
        var kyc = new KYC
        {
            Occupation = (await onboarding.GetOccupations()).First(), Sector = (await onboarding.GetSectors()).First(),
            IncomeSources = [(await onboarding.GetIncomeSources()).First()], IncomeScope = (await onboarding.GetIncomeScopes()).First(), ExpectedActivities = [(await onboarding.GetExpectedActivities()).First()]
        };
        Assert.False((await onboarding.SaveKyc(kyc)).HasError);

        var signer = Bank.Get<IAccountCreationSigner>();
        signer.Prepare(creation.AccountTypes.Single(type => type.Name == "E-spaarrekening"));
        await signer.StartSigning();
        await Bank.Type(await Bank.Shown<AuthenticationViewModel>(), Bank.Pin);

        Assert.Contains(await Bank.Get<IBankAccountService>().GetAccounts(), account => account.TypeDescription == "E-spaarrekening" && account.BankAccountNumberIban == creation.AccountNumber);
    });

    [Fact]
    public void BANK_19_ABankSwitchIsCheckedSignedAndSubmitted() => Device.Run(async () =>
    {
        await Bank.LogIn();
        var switches = Bank.Get<IBankSwitchService>();
        var day = (await switches.GetBankSwitchConfiguration()).Response.PreferredBankSwitchDateEnabledDates.First();
        var application = new BankSwitchApplicationModel
        {
            BankSwitchAccountType = BankSwitchAccountType.Checking, SelvezoBankAccountNumber = (await switches.GetEligibleAccounts()).First(a => a.Category == BankAccountCategory.Checking).BankAccountNumberIban,
            OtherBankAccountNumber = "BE71096123456769", OtherBankAccountHolderFirstName = "Ana", OtherBankAccountHolderLastName = "Peeters", TakeOverPaymentOrders = true, PreferredTransferDate = day
        };
        var validated = await switches.ValidateBankSwitchApplication(application);
        Assert.False(validated.HasError);

        var signer = Bank.Get<IBankSwitchSigner>();
        signer.Prepare(application, validated.Response.ValidationId);
        await signer.StartSigning();
        await Bank.Type(await Bank.Shown<AuthenticationViewModel>(), Bank.Pin);

        var pending = Assert.Single(await switches.GetPendingBankSwitches());
        Assert.Equal(("BE71096123456769", BankSwitchStatus.Submitted), (pending.OtherBankAccountNumber, pending.BankSwitchStatus));
    });

    /// <summary>Waits (without holding up the device) until the condition holds.</summary>
    private static async Task Until(Func<bool> condition)
    {
        for (var waited = 0; waited < 5_000 && !condition(); waited += 50)
        {
            await Task.Delay(50);
        }

        Assert.True(condition());
    }

    /// <summary>The account of that type in the products tab's account list, opened.</summary>
    private static async Task<AccountDetailActionBankAccountDetailsViewModel> OpenAccount(string type)
    {
        var accounts = await Bank.Next<AccountsListViewModel>(Bank.Get<ServicesViewModel>().ToAccountsCommand);
        await Until(() => accounts.Items.Any());
        var account = accounts.Items.OfType<MobileApp.Shared.Models.Common.SelectableListItem<BankAccountModel>>().First(item => item.Item.TypeDescription == type);
        await accounts.SelectCommand.ExecuteAsync(account);
        var details = await Bank.Shown<AccountDetailActionBankAccountDetailsViewModel>();
        await Until(() => details.AccountDetailManager.AccountDetails != null);
        return details;
    }

    /// <summary>The balance the bank gives for the account of that type.</summary>
    private static async Task<decimal> Balance(string type) => (await Bank.Get<IBankAccountService>().GetAccounts()).First(a => a.TypeDescription == type).Balance;

    /// <summary>Goes on despite the payee's name not being verified, as the warning's button does.</summary>
    private static async Task ConfirmPayeeWarning()
    {
        await Ui.Settle();
        ((Bank.Get<IBeneficiaryManager>().OpenBeneficiaryVerificationWarningInteraction as Interaction)?.Parameter as Action)?.Invoke();
        await Ui.Settle();
    }

    /// <summary>Chooses the PIN among the ways to sign and types it.</summary>
    private static async Task SignWithPin()
    {
        var methods = await Bank.Shown<SignMethodSelectionViewModel>();
        await methods.SignPkiCommand.ExecuteAsync(null);
        await Bank.Type(await Bank.Shown<AuthenticationViewModel>(), Bank.Pin);
        await Ui.Settle();
    }
}
