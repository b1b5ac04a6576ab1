/*
 * Drives each numbered customer job end to end through the running app. A test logs in or enrols
 * through Bank, then moves between pages by executing a view model's command and waiting for the
 * next view model with Bank.Next or Bank.Shown, typing PINs with Bank.Type. The outcome is then
 * checked by asking the app's own services again or by reading the server's output lines.
 * Bank.Mark is taken right before the step whose output line is read afterwards with Bank.Line or
 * Bank.Last. The private helpers poll for asynchronous UI state, open an account, read balances
 * and carry out the shared signing steps.
 */
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Mvvm;
using MobileApp.Shared.Services;
using MobileApp.Shared.ViewModels.Accounts.Details.Actions;
using MobileApp.Shared.ViewModels.Accounts.Details.Actions.DirectDebit;
using MobileApp.Shared.ViewModels.Accounts.Details.Actions.RecurringTransfers;
using MobileApp.Shared.Signers;
using MobileApp.Shared.ViewModels.Authentication;
using MobileApp.Shared.ViewModels.Bancontact;
using MobileApp.Shared.ViewModels.PSD2;
using MobileApp.Shared.ViewModels.Receiving;
using MobileApp.Shared.Models.Startup;
using MobileApp.Shared.Processors;
using MobileApp.Shared.Models.Authentication;
using MobileApp.Shared.Configuration;
using DrameLix;
using DrameLix.Error;
using DrameLix.Util;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Enums;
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
        // StartApp yields the login view model; on a fresh device no user is enrolled, so only
        // registering is offered.
        var login = await Bank.StartApp();

        Assert.False(login.HasUsers);
        Assert.True(login.CanRegister);
    });

    [Fact]
    public void BANK_2_ADeviceEnrolledWithTheLettersCodesAndConfirmedInWebBankingShowsItsUser() => Device.Run(async () =>
    {
        // Enrol registers the device and comes back to the login page with the enrolled user
        // selected.
        var login = await Bank.Enrol();

        Assert.Equal("Ana Peeters", login.SelectedUser.Name);
    });

    /// <summary>
    /// The whole check is that Bank.LogIn completes without throwing.
    /// </summary>
    [Fact]
    public void BANK_3_ThePinOfTheEnrolmentLogsIn() => Device.Run(() => Bank.LogIn());

    [Fact]
    public void BANK_4_TheProductsTabShowsWhatTheCustomerHas() => Device.Run(async () =>
    {
        await Bank.LogIn();
        // The current page's binding context must be the services view model; ProductsInitialized
        // is polled because the products load after the page shows.
        var services = Assert.IsType<ServicesViewModel>(Ui.Current.BindingContext);
        await Until(() => services.ProductsInitialized);

        Assert.Equal((AppResources.services_accounts_count, AppResources.services_loans_one), (services.AccountsDescription, services.LoansDescription));
        var accounts = await Bank.Next<AccountsListViewModel>(services.ToAccountsCommand);
        // More than one account must have loaded before their types are read.
        await Until(() => accounts.Items.Count() > 1);
        var types = accounts.Items.OfType<MobileApp.Shared.Models.Common.SelectableListItem<BankAccountModel>>().Select(item => item.Item.TypeDescription);
        // Superset checks that every type shown is among these six; it does not require all six to
        // appear.
        Assert.Superset(new HashSet<string> { "Zichtrekening", "Spaarrekening", "Effectenrekening", "Kredietkaartrekening", "Pensioenspaarrekening", "Woonkrediet" }, types.ToHashSet());
    });

    [Fact]
    public void BANK_5_AnAccountShowsItsDetailsAndKeepsTheNameGivenToIt() => Device.Run(async () =>
    {
        await Bank.LogIn();
        var details = await OpenAccount("Zichtrekening");

        Assert.Equal("Ana Peeters", details.AccountDetailManager.AccountDetails.BankAccount.NameHolder);
        // The name is saved through the details view model. Init on the manager taken from Bank
        // then refills the details this view model shows, so the check reads what was stored.
        await details.ModifyUserDescription("Dagelijks");
        await Bank.Get<IAccountDetailManager>().InitAccountDetails();
        Assert.Equal("Dagelijks", details.AccountDetailManager.AccountDetails.BankAccount.UserDescription);
    });

    [Fact]
    public void BANK_6_ATransferEnteredCheckedAndSignedIsBooked() => Device.Run(async () =>
    {
        await Bank.LogIn();
        // The balance is read first, so the check below depends only on this transfer's 25.
        var before = await Balance("Zichtrekening");
        var transfer = await Bank.Next<TransferOverviewViewModel>(Bank.Get<PaymentsViewModel>().GoToTransferCommand);
        transfer.TransferManager.Amount = 25;
        // Beneficiaries come grouped. SelectMany flattens them, and Single fails the test if the
        // payee is missing or listed twice.
        transfer.TransferManager.ToBeneficiary = transfer.TransferManager.Beneficiaries.SelectMany(group => group).Single(b => b.Name == "Jan Janssens");
        transfer.TransferManager.Statement = "Concert";

        await transfer.ToSummaryCommand.ExecuteAsync(null);
        // A payee-name warning can stand between the form and the summary; ConfirmPayeeWarning
        // goes past it.
        await ConfirmPayeeWarning();
        var summary = await Bank.Shown<TransferSummaryViewModel>();
        await summary.StartSignCommand.ExecuteAsync(null);
        await SignWithPin();

        // The confirmation page marks the end of signing, and only then is the balance read again.
        await Until(() => Ui.Current is ConfirmationPage);
        Assert.Equal(before - 25, await Balance("Zichtrekening"));
    });

    [Fact]
    public void BANK_7_AStoredTransferIsSignedWithTheCardReader() => Device.Run(async () =>
    {
        await Bank.LogIn();
        var before = await Balance("Zichtrekening");
        var list = await Bank.Next<TransfersToSignViewModel>(Bank.Get<PaymentsViewModel>().GoToTransfersCommand);
        var stored = list.Items.Single(item => item.Item.BankAccountCredit.Name == "Jan Janssens");
        // The stored transfer must already be the one and only selected item when the list opens.
        Assert.Equal([stored], list.SelectedItems);

        await list.ConfirmCommand.ExecuteAsync(null);
        var methods = await Bank.Shown<SignMethodSelectionViewModel>();
        await methods.SignUcrCommand.ExecuteAsync(null);
        var cards = await Bank.Shown<UcrSelectionViewModel>();
        cards.SelectedCard = cards.Cards.First();
        // The mark is taken right before choosing the card, so Bank.Last reads the card reader's
        // response produced for this signing.
        var mark = Bank.Mark;
        await cards.SelectCardCommand.ExecuteAsync(null);
        var reader = await Bank.Shown<UcrSignViewModel>();
        foreach (var digit in await Bank.Last(mark, "[card reader]"))
        {
            // Each digit of that response is pressed as its own key on the reader page's keypad.
            reader.HitKeyCommand.Execute(digit.ToString());
        }

        await reader.ConfirmResponseCommand.ExecuteAsync(null);
        await Until(() => Ui.Current is ConfirmationPage);
        // The stored transfer's own amount is what must be taken off.
        Assert.Equal(before - stored.Item.Amount, await Balance("Zichtrekening"));
    });

    [Fact]
    public void BANK_8_AStandingOrderIsStoppedOnceSigned() => Device.Run(async () =>
    {
        await Bank.LogIn();
        var list = await Bank.Next<AccountDetailActionRecurringTransferListViewModel>(Bank.Get<PaymentsViewModel>().GoToRecurringTransfersCommand);
        // Items stays null until loaded, hence the ?. and the comparison with true.
        await Until(() => list.Items?.OfType<RecurringTransferModel>().Any() == true);
        list.SelectedItem = list.Items.OfType<RecurringTransferModel>().Single(order => order.TransferCredit.Name == "Immo Kouter NV");

        var detail = await Bank.Next<AccountDetailActionRecurringTransferDetailViewModel>(list.SelectionChangedCommand);
        // Its form opens with its payee.
        Assert.Equal("Immo Kouter NV", (await Bank.Next<AccountDetailActionRecurringTransferOverviewViewModel>(detail.EditCommand)).ToName);
        // Leaves the edit form and goes back to the detail page, whose DeleteCommand opens the
        // summary that stops the order.
        await Shell.Current.GoToAsync("..");
        var summary = await Bank.Next<AccountDetailActionRecurringTransferSummaryViewModel>(detail.DeleteCommand);
        await summary.StartSignCommand.ExecuteAsync(null);
        await Bank.Type(await Bank.Shown<AuthenticationViewModel>(), Bank.Pin);

        // The orders are fetched again for every account's IBAN, and none may remain.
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
        // This Next overload passes RefuseAll as the command's parameter, choosing to refuse every
        // collection of this debit.
        var overview = await Bank.Next<AccountDetailActionDirectDebitOverviewViewModel, DirectDebitRefusalStatus>(refuse.GoToSummaryCommand, DirectDebitRefusalStatus.RefuseAll);
        await overview.StartSignCommand.ExecuteAsync(null);
        await Bank.Type(await Bank.Shown<AuthenticationViewModel>(), Bank.Pin);

        var debits = await Bank.Get<IDirectDebitService>().GetDirectDebits((await Bank.Get<IBankAccountService>().GetAccounts()).First(a => a.TypeDescription == "Zichtrekening").BankAccountNumberIban);
        // The refusal status is read back from the server's list of debits on the first account of
        // that type.
        Assert.Equal(DirectDebitRefusalStatus.RefuseAll, debits.Single(debit => debit.Creditor.Name == "Luminus Energie").RefusalStatus);
    });

    [Fact]
    public void BANK_10_AScheduledPaymentIsCancelledOnceSigned() => Device.Run(async () =>
    {
        await Bank.LogIn();
        var details = await OpenAccount("Zichtrekening");
        // Transactions in progress must be loaded before the scheduled ones are read; exactly one
        // is expected.
        await details.AccountDetailManager.InitTransactionsInProgress();
        var scheduled = Assert.Single(details.AccountDetailManager.ScheduledTransactions);

        var signer = Bank.Get<IScheduledTransactionCancelSigner>();
        // The signer is prepared with the payment and started; the PIN page it opens completes the
        // signing.
        signer.Prepare(scheduled);
        await signer.StartSigning();
        await Bank.Type(await Bank.Shown<AuthenticationViewModel>(), Bank.Pin);

        // Loaded again after signing; the cancelled payment must be gone.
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
        // All three limits must have loaded. The one whose text starts with "Plus" is chosen, and
        // its confirmation is accepted before the PIN is typed.
        await Until(() => limits.PaymentLimits.Count == 3);
        limits.SelectedItem = limits.PaymentLimits.Single(limit => limit.Text.StartsWith("Plus"));
        await limits.SelectPaymentLimitCommand.ExecuteAsync(null);
        limits.Confirmation.ConfirmCommand.Execute(null);
        await Bank.Type(await Bank.Shown<AuthenticationViewModel>(), Bank.Pin);

        // The card service's cache is cleared so GetCards reads the signed limit rather than what
        // it held before.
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
        // The masked field takes spaces. This first account number is not kept, so no payee of
        // that name exists yet.
        edit.MaskedAccountQuery = "BE71 0961 2345 6767";
        await edit.ConfirmCommand.ExecuteAsync(null);
        Assert.Equal(0, (await Bank.Get<IBeneficiaryService>().GetSepaBeneficiaries()).Beneficiaries.Count(b => b.Name == "Bart Claes"));

        edit.MaskedAccountQuery = "DE89 3704 0044 0532 0130 00";
        await edit.ConfirmCommand.ExecuteAsync(null);
        // The second, German number is kept with its spaces removed; Single also proves the first
        // attempt left no duplicate.
        Assert.Equal("DE89370400440532013000", (await Bank.Get<IBeneficiaryService>().GetSepaBeneficiaries()).Beneficiaries.Single(b => b.Name == "Bart Claes").BankAccountNumber);
    });

    [Fact]
    public void BANK_13_ADocumentToSignIsSignedAndMovesToTheArchive() => Device.Run(async () =>
    {
        await Bank.LogIn();
        var list = await Bank.Next<DocumentListViewModel>(Bank.Get<CommunicationViewModel>().ViewDocumentsCommand);
        // Exactly one document waits for a signature.
        await Until(() => list.SignDocumentsList.Count == 1);
        list.SelectedItem = list.SignDocumentsList.Single();

        var detail = await Bank.Next<DocumentDetailViewModel>(list.SelectionChangedCommand);
        Assert.Equal("Kredietaanbod renovatie", detail.Title);
        await detail.SignCommand.ExecuteAsync(null);
        await Bank.Type(await Bank.Shown<AuthenticationViewModel>(), Bank.Pin);

        var archive = (await Bank.Get<IDocumentService>().GetDocumentsHistory()).Response.Documents;
        // After signing, the archive shows the document fully signed.
        Assert.Equal(SignDocumentRequestStatus.FullySigned, archive.Single(d => d.Name == "Kredietaanbod renovatie").SignDocumentRequestStatus);
    });

    [Fact]
    public void BANK_14_AnOpenedMessageShowsItsTextAndIsReadThen() => Device.Run(async () =>
    {
        await Bank.LogIn();
        var list = await Bank.Next<MessageListViewModel>(Bank.Get<CommunicationViewModel>().ViewMessagesCommand);
        // Two messages load, and the single unread one is opened.
        await Until(() => list.Messages.Count == 2);
        list.MessageManager.SelectedMessage = list.Messages.Single(m => m.Status == CommunicationMessageStatus.Unread);

        var detail = await Bank.Next<MessageDetailViewModel>(list.SelectionChangedCommand);
        Assert.Contains("Your new bank card is on its way", detail.HtmlContent);

        // Opening it must leave no unread message on the server.
        Assert.Equal(0, await Bank.Get<ICommunicationService>().CountMessages(CommunicationMessageStatus.Unread));
    });

    [Fact]
    public void BANK_15_TheCustomersOfficeIsShown_ASearchFindsOthers() => Device.Run(async () =>
    {
        await Bank.LogIn();
        var offices = await Bank.Next<OfficeListViewModel>(Bank.Get<CommunicationViewModel>().ViewMyOfficesCommand);
        await Until(() => offices.MyOffices.Any());
        Assert.Equal("Gent Kouter", offices.MyOffices.Single().Name);

        // Searching "3000" must return exactly one office, not the customer's own.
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
        // The pension account is picked by category, and its fiscal info must load on both pages
        // before the elevation is chosen.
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
        // Once signed, editing the ceiling is no longer offered, and the amount still allowed
        // follows from the raised ceiling.
        Assert.False(info.CanEditFiscalCeiling);
        Assert.Equal(info.RaisedCeiling - 500, info.MaximumAmountToBeDeposited);
    });

    [Fact]
    public void BANK_17_TheLoansAreListedWithTheirBalance() => Device.Run(async () =>
    {
        await Bank.LogIn();
        var loans = await Bank.Next<LoansListViewModel>(Bank.Get<ServicesViewModel>().ToLoansCommand);
        await Until(() => loans.Loans.Any());

        // Single fails the test if any other loan item is listed.
        var loan = Assert.Single(loans.Loans.OfType<MobileApp.Shared.Models.Common.SelectableListItem<BankAccountModel>>());
        Assert.Equal((BankAccountCategory.Loan, -148250m), (loan.Item.Category, loan.Item.Balance));
    });

    [Fact]
    public void BANK_18_ANewAccountIsOpenedAfterTheIncomeQuestionsAndASignature() => Device.Run(async () =>
    {
        await Bank.LogIn();
        var services = Bank.Get<ServicesViewModel>();
        // The announcements load on their own, so the test waits for the one it selects.
        await Until(() => services.Announcements?.Any(a => a.Title == "A savings account") == true);
        await services.SelectAnnouncementCommand.ExecuteAsync(services.Announcements.First(a => a.Title == "A savings account"));
        var types = await Bank.Shown<MobileApp.Shared.ViewModels.Accounts.Creation.AccountTypeSelectionViewModel>();
        await Until(() => types.AccountCreationManager.AccountTypes?.Count > 1);
        // NextCommand runs before SelectAccountTypeCommand. After both, the info page must show,
        // and the manager must hold the chosen type, which requires KYC.
        types.NextCommand.Execute(null);
        await types.SelectAccountTypeCommand.ExecuteAsync(null);
        await Bank.Shown<MobileApp.Shared.ViewModels.Accounts.Creation.AccountTypeInfoViewModel>();
        var creation = types.AccountCreationManager;
        Assert.Equal("E-spaarrekening", creation.AccountType.Name);
        Assert.True(creation.IsKycRequired);

        var onboarding = Bank.Get<IOnboardingService>();
        // Each KYC answer is the first choice the onboarding service offers for that question.
        var kyc = new KYC
        {
            Occupation = (await onboarding.GetOccupations()).First(), Sector = (await onboarding.GetSectors()).First(),
            IncomeSources = [(await onboarding.GetIncomeSources()).First()], IncomeScope = (await onboarding.GetIncomeScopes()).First(), ExpectedActivities = [(await onboarding.GetExpectedActivities()).First()]
        };
        Assert.False((await onboarding.SaveKyc(kyc)).HasError);

        var signer = Bank.Get<IAccountCreationSigner>();
        // The signer is prepared with the chosen type. After the PIN, the new account must be
        // listed with the number the creation manager now holds.
        signer.Prepare(creation.AccountType);
        await signer.StartSigning();
        await Bank.Type(await Bank.Shown<AuthenticationViewModel>(), Bank.Pin);

        Assert.Contains(await Bank.Get<IBankAccountService>().GetAccounts(), account => account.TypeDescription == "E-spaarrekening" && account.BankAccountNumberIban == creation.AccountNumber);
    });

    [Fact]
    public void BANK_19_ABankSwitchIsCheckedSignedAndSubmitted() => Device.Run(async () =>
    {
        await Bank.LogIn();
        var switches = Bank.Get<IBankSwitchService>();
        // The first date the configuration enables for a switch is used.
        var day = (await switches.GetBankSwitchConfiguration()).Response.PreferredBankSwitchDateEnabledDates.First();
        var application = new BankSwitchApplicationModel
        {
            BankSwitchAccountType = BankSwitchAccountType.Checking, SelvezoBankAccountNumber = (await switches.GetEligibleAccounts()).First(a => a.Category == BankAccountCategory.Checking).BankAccountNumberIban,
            OtherBankAccountNumber = "BE71096123456769", OtherBankAccountHolderFirstName = "Ana", OtherBankAccountHolderLastName = "Peeters", TakeOverPaymentOrders = true, PreferredTransferDate = day
        };
        // Validation must pass, and its ValidationId goes to the signer together with the
        // application.
        var validated = await switches.ValidateBankSwitchApplication(application);
        Assert.False(validated.HasError);

        var signer = Bank.Get<IBankSwitchSigner>();
        signer.Prepare(application, validated.Response.ValidationId);
        await signer.StartSigning();
        await Bank.Type(await Bank.Shown<AuthenticationViewModel>(), Bank.Pin);

        var pending = Assert.Single(await switches.GetPendingBankSwitches());
        // Exactly one pending switch must exist, submitted, for the other bank's account.
        Assert.Equal(("BE71096123456769", BankSwitchStatus.Submitted), (pending.OtherBankAccountNumber, pending.BankSwitchStatus));
    });

    [Fact]
    public void BANK_20_SomeoneIdentifiedByItsmeBecomesACustomer() => Device.Run(async () =>
    {
        // The app is started but no one logs in: this onboarding happens before any enrolment.
        await Bank.StartApp();
        var itsme = await Bank.Get<IItsmeService>().CreateOnboardingSession();
        // The server is told the onboarding session was confirmed, under the reference it
        // returned.
        await Bank.Post($"itsme/confirm?reference={itsme.Response.ReferenceId}&nationalNumber=99120312388");
        var onboarding = Bank.Get<IOnboardingManager>();
        // The onboarding manager receives that same reference as its intent data before it fetches
        // the confirmed data.
        onboarding.ItsmeIntentData = new ItsMeIntentDataModel { ReferenceId = itsme.Response.ReferenceId };
        Assert.False((await onboarding.GetItsmeData()).HasError);
        Assert.Equal("Lotte Maes", onboarding.ItsmeData.Name);

        onboarding.Personal = new() { Email = "lotte.maes@example.org", Phone = "+32470991203", CountryOfBirth = "België" };
        onboarding.Office = (await Bank.Get<IOfficeService>().SearchOffices("Gent")).First();
        var mark = Bank.Mark;
        // Navigating to the creation page by route starts the creation; the mark taken just before
        // lets the server's onboarding line be read.
        await Shell.Current.GoToAsync("OnboardingCreationPage");

        Assert.Contains("Lotte Maes is a customer now", await Bank.Line(mark, "[onboarding]"));
        await Until(() => Ui.Current.GetType().Name == "OnboardingCompletedPage");
    });

    [Fact]
    public void BANK_21_ThePinIsChangedAndTheNewOneLogsIn() => Device.Run(async () =>
    {
        await Bank.LogIn();
        // Changing the PIN asks first for the current PIN. The new one is typed on the SetNewPin
        // page and again on RepeatNewPin, and each Until waits for the page type to switch.
        await Bank.Get<ProfileViewModel>().ToChangePasswordCommand.ExecuteAsync(null);
        await Bank.Type(await Bank.Shown<AuthenticationViewModel>(), Bank.Pin);
        await Until(() => Ui.Current.BindingContext is AuthenticationViewModel { Type: AuthenticationPageType.SetNewPin });
        await Bank.Type(await Bank.Shown<AuthenticationViewModel>(), "13579");
        await Until(() => Ui.Current.BindingContext is AuthenticationViewModel { Type: AuthenticationPageType.RepeatNewPin });
        var mark = Bank.Mark;
        await Bank.Type(await Bank.Shown<AuthenticationViewModel>(), "13579");
        // The server line confirms the change before the app is started anew, and Settle lets the
        // UI finish first.
        await Bank.Line(mark, "[installation]", "PIN changed");
        await Ui.Settle();

        // The app started anew logs in with the new PIN.
        var login = await Bank.StartApp();
        await login.LoginCommand.ExecuteAsync(null);
        await Bank.Type(await Bank.Shown<AuthenticationViewModel>(), "13579");
        await Until(() => Ui.Current is MobileApp.Shared.Views.Phone.Main.ServicesPage);
    });

    [Fact]
    public void BANK_22_AShopsBancontactCodeIsPaidWithTheCardChosen() => Device.Run(async () =>
    {
        await Bank.LogIn();
        var before = await Balance("Zichtrekening");
        // The server creates a payment code for 12.50 at a shop and returns it.
        var code = await Bank.Post("shop/payment?amount=12.50&shop=Bakkerij%20Claes");

        // The scanner takes payment codes (the camera permission is not granted on the console device: the app asks through its permission interaction and does not scan).
        await Record.ExceptionAsync(() => Bank.Get<IScanQrManager>().StartScanning(null, MobileApp.Shared.Models.Scanning.ScanType.Payment, null));
        // The code is handed in as a scan result, as the scanner would hand it.
        await Bank.Get<IScanQrManager>().HandleScanResult(new BarcodeScanning.BarcodeResult { RawValue = code });
        var card = await Bank.Shown<BancontactCardSelectionViewModel>();
        Assert.Equal((12.50m, "Bakkerij Claes"), (card.BancontactManager.RequestedAmount, card.BancontactManager.RecipientName));
        // The first card offered pays, and signing with the PIN follows.
        card.SelectedItem = card.BancontactManager.PaymentManager.Cards.First();
        await card.SelectItemCommand.ExecuteAsync(null);
        await SignWithPin();

        await Until(() => Ui.Current is ConfirmationPage);
        Assert.Equal(before - 12.50m, await Balance("Zichtrekening"));
    });

    [Fact]
    public void BANK_22_AnAmountRefusedForReceivingByCardIsChangedOnTheFirstPage() => Device.Run(async () =>
    {
        await Bank.LogIn();
        var receive = await Bank.Next<ReceiveCardOrAccountSelectionViewModel>(Bank.Get<PaymentsViewModel>().GoToReceiveCommand);
        var card = receive.ReceiveManager.PaymentManager.Cards.First();
        receive.Amount = "5000";
        receive.SelectedItem = card;   // the list's selection opens the QR code page
        // Setting SelectedItem starts SelectItemCommand; awaiting its ExecutionTask waits for the
        // page change or the refusal, and the selection is what makes that task non-null.
        await receive.SelectItemCommand.ExecutionTask!;

        // Refused: back on the first page, where the amount is changed and the card chosen again.
        Assert.Same(receive, await Bank.Shown<ReceiveCardOrAccountSelectionViewModel>());
        // The amount is typed with a comma decimal, and the same card is selected again to run the
        // command once more.
        receive.Amount = "12,50";
        receive.SelectedItem = card;
        await receive.SelectItemCommand.ExecutionTask!;
        var qr = await Bank.Shown<ReceiveQrViewModel>();
        // QrCode is filled in after the page shows.
        await Until(() => qr.ReceiveManager.QrCode != null);
    });

    [Fact]
    public void BANK_23_ACompanysPaymentFileIsSignedAndExecuted() => Device.Run(async () =>
    {
        // Logs in with the business subscription instead of the default one.
        await Bank.LogIn(Bank.BakerySubscription);
        var files = Bank.Get<IPaymentFileManager>();
        // Init loads the payment-file lists; every later check reads them only after calling Init
        // again.
        await files.Init();
        var salaries = files.PaymentFilesFullyToSign.Single(file => file.Item.Name.StartsWith("Lonen"));

        var signer = Bank.Get<IPaymentFileSigner>();
        signer.Prepare([salaries.Item]);
        await signer.StartSigning();
        await Bank.Type(await Bank.Shown<AuthenticationViewModel>(), Bank.Pin);
        await files.Init();
        var toExecute = Assert.Single(files.PaymentFilesToExecute);
        // Signing moves the file to the ones to execute; executing it is a separate call that must
        // not fail.
        Assert.False((await files.ExecutePaymentFile([toExecute.Item])).HasError);

        await files.Init();
        Assert.Empty(files.PaymentFilesToExecute);
        // No balance is read first: the expected balance is written out as figures.
        Assert.Equal(18450m - 2850m - 1975m, await Balance("Zichtrekening Pro"));
    });

    [Fact]
    public void BANK_24_AThirdPartysAccountRequestIsConsentedWithThePin() => Device.Run(async () =>
    {
        var login = await Bank.Enrol();
        // The server opens a consent request for the enrolled subscription and returns its
        // identifier.
        var identifier = await Bank.Post($"tpp/consent?subscription={Bank.AnaSubscription}&provider=BudgetApp&type=ais");
        // The identifier is stored under the XS2A preference key and the startup mode is set, so
        // the next login leads to the consent page instead of the products.
        PreferencesUtils.Set(AppConstants.MEM_KEY_XS2A_DATA, new Xs2aIntentDataModel { ScaSessionToken = identifier });
        Bank.Get<ILoginManager>().StartupMode = StartupModus.Xs2a;
        await login.LoginCommand.ExecuteAsync(null);
        await Bank.Type(await Bank.Shown<AuthenticationViewModel>(), Bank.Pin);

        var request = await Bank.Shown<Psd2AccountViewModel>();
        await Until(() => request.IsValid);
        // Two accounts are offered for consent.
        Assert.Equal(2, request.PSD2Manager.Accounts.Count);
        var mark = Bank.Mark;
        await request.ConfirmCommand.ExecuteAsync(null);
        // A second PIN entry signs the consent itself.
        await Bank.Type(await Bank.Shown<AuthenticationViewModel>(), Bank.Pin);

        Assert.Contains("BudgetApp", await Bank.Line(mark, "[tpp]", "consent granted"));
    });

    [Fact]
    public void BANK_25_LoggingOutEndsTheSessionOnTheServer() => Device.Run(async () =>
    {
        await Bank.LogIn();
        var mark = Bank.Mark;
        // The mark is taken before logging out, so the server line read next comes from this
        // logout.
        await Bank.Get<ILogoutProcessor>().Logout();

        await Bank.Line(mark, "[logout] Ana Peeters");
        // The check is on the window's own page.
        await Until(() => MauiDevice.Device.Window.Page is MobileApp.Shared.Views.Phone.Logout.LogoutLandingPage);
    });

    [Fact]
    public void BANK_26_AnErrorOfTheAppIsReportedToTheBank() => Device.Run(async () =>
    {
        await Bank.LogIn();
        var mark = Bank.Mark;
        // HandleException is called directly with an exception no page raised, and the server must
        // still receive it.
        Bank.Get<IErrorProcessor>().HandleException(new InvalidOperationException("nothing to show"));

        Assert.Contains("handled: nothing to show", await Bank.Line(mark, "[app error]"));
    });

    [Fact]
    public void BANK_27_ANewAccountBecomesAFavourite() => Device.Run(async () =>
    {
        await Bank.LogIn();
        var saving = (await Bank.Get<IBankAccountService>().GetAccounts()).First(a => a.TypeDescription == "Spaarrekening");
        var favorites = Bank.Get<IFavoritesService>();
        // The savings account must not be a favourite at first.
        Assert.DoesNotContain((await favorites.GetFavorites()).BankAccounts, a => a.BankAccountNumberIban == saving.BankAccountNumberIban);

        // An existing account's number is given to the creation manager, and the completed page is
        // opened by route without creating anything.
        Bank.Get<IAccountCreationManager>().AccountNumber = saving.BankAccountNumberIban;
        var completed = await Bank.Open<MobileApp.Shared.ViewModels.Accounts.Creation.AccountCreationCompletedViewModel>("AccountCreationCompletedPage");
        completed.ToggleFavoriteCommand.Execute(null);
        // Toggling the favourite and then completing must store it on the server.
        await completed.CompleteAccountCreationCommand.ExecuteAsync(null);

        Assert.Contains((await favorites.GetFavorites()).BankAccounts, a => a.BankAccountNumberIban == saving.BankAccountNumberIban);
    });

    [Fact]
    public void BANK_28_AnInactiveCustomerIsLoggedOutWhenTheWarningRunsOut() => Device.Run(async () =>
    {
        await Bank.LogIn();
        // The cast expects the platform's activity manager to be a UserActivityChecker, set to 240
        // before the test changes it.
        var checker = (DrameLix.UserActivity.UserActivityChecker)Bank.Get<IPlatform>().UserActivityManager;
        Assert.Equal(240, checker.UserInactiveTimeSpan);
        var mark = Bank.Mark;
        // A second of inactivity, then a second's warning (the checker takes new times when started again).
        checker.UpdateParameters(1, 1, 60);
        // Stopping and starting again makes the checker take the new times.
        checker.StopUserActivityChecker();
        checker.StartUserActivityChecker();

        // The forced-logout line must appear, and the logout landing page must follow.
        await Bank.Line(mark, "[logout] Ana Peeters (forced)");
        await Until(() => MauiDevice.Device.Window.Page is MobileApp.Shared.Views.Phone.Logout.LogoutLandingPage);
    });

    /// <summary>Waits (without holding up the device) until the condition holds.</summary>
    private static async Task Until(Func<bool> condition)
    {
        // Polls every 50 ms for up to 5000 ms, about a hundred checks. The condition is tested
        // once more after the loop, so a late success still passes and a condition still false
        // fails the test.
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
        // First takes the first account of that type when there are several and throws when there
        // is none.
        var account = accounts.Items.OfType<MobileApp.Shared.Models.Common.SelectableListItem<BankAccountModel>>().First(item => item.Item.TypeDescription == type);
        await accounts.SelectCommand.ExecuteAsync(account);
        var details = await Bank.Shown<AccountDetailActionBankAccountDetailsViewModel>();
        // Returns only once the details have loaded.
        await Until(() => details.AccountDetailManager.AccountDetails != null);
        return details;
    }

    /// <summary>The balance the bank gives for the account of that type.</summary>
    private static async Task<decimal> Balance(string type) => (await Bank.Get<IBankAccountService>().GetAccounts()).First(a => a.TypeDescription == type).Balance;

    /// <summary>Goes on despite the payee's name not being verified, as the warning's button does.</summary>
    private static async Task ConfirmPayeeWarning()
    {
        // Settle first so any warning has been raised. If there is no warning interaction or no
        // action, the chain does nothing and the flow goes on as it is.
        await Ui.Settle();
        ((Bank.Get<IBeneficiaryManager>().OpenBeneficiaryVerificationWarningInteraction as Interaction)?.Parameter as Action)?.Invoke();
        await Ui.Settle();
    }

    /// <summary>Chooses the PIN among the ways to sign and types it.</summary>
    private static async Task SignWithPin()
    {
        var methods = await Bank.Shown<SignMethodSelectionViewModel>();
        // SignPkiCommand is the way to sign with the PIN; the final Settle lets the signing finish
        // on the page.
        await methods.SignPkiCommand.ExecuteAsync(null);
        await Bank.Type(await Bank.Shown<AuthenticationViewModel>(), Bank.Pin);
        await Ui.Settle();
    }
}
