using Microsoft.Extensions.DependencyInjection;
using MobileApp.Shared;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Authentication;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Models.Error;
using MobileApp.Shared.Models.Login;
using MobileApp.Shared.Models.Navigation;
using MobileApp.Shared.Models.Payconiq;
using MobileApp.Shared.Models.ScaSigning;
using MobileApp.Shared.Models.Startup;
using MobileApp.Shared.Processors;
using MobileApp.Shared.Services;
using MobileApp.Shared.Signers;
using MobileApp.Shared.ViewModels.Authentication;
using MobileApp.Shared.ViewModels.Bancontact;
using MobileApp.Shared.ViewModels.BankSwitch;
using MobileApp.Shared.ViewModels.Onboarding.Aborted;
using MobileApp.Shared.ViewModels.Onboarding.PersonalData;
using MobileApp.Shared.ViewModels.Payconiq;
using MobileApp.Shared.ViewModels.Registration;
using MobileApp.Shared.ViewModels.ScaSigning;
using MobileApp.Shared.Views.Phone.Authentication;
using MobileApp.Shared.Views.Phone.BankSwitch;
using MobileApp.Shared.Views.Phone.Main;
using MobileApp.Shared.Views.Phone.Onboarding;
using MobileApp.Shared.Views.Phone.Onboarding.Aborted;
using MobileApp.Shared.Views.Phone.Onboarding.PersonalData;
using MobileApp.Shared.Views.Phone.Payconiq;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Communication.Response.Enums;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.BankSwitch.Models;
using ZalriFen.Frontend.Shared.Modules.BankSwitch.Responses;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Enums;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Models;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Responses;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Models;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Enums;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Responses;
using ZalriFen.Frontend.Shared.Modules.Payconiq.Responses;
using ZalriFen.Frontend.Shared.Modules.Registration.Responses;
using Xunit;

public class OnboardingSigningTests
{
    private static IServiceProvider _provider;

    /// <summary>
    /// The app's shell with the app's account number rules and the given fakes.
    /// </summary>
    private static void Start(Action<IServiceCollection> fakes = null) => _provider = Ui.Start(services =>
    {
        services.AddSingleton<ITransferToProcessor, TransferToProcessor>();
        fakes?.Invoke(services);
    });

    private static T Get<T>() => _provider.GetRequiredService<T>();

    private static FakeController Fake<T>() => (FakeController)(object)Get<T>();

    private static async Task<T> Open<T>(string route)
    {
        await Shell.Current.GoToAsync(route);
        return Assert.IsType<T>((await Ui.Appear()).BindingContext);
    }

    private static async Task<T> Next<T>(System.Windows.Input.ICommand command)
    {
        command.Execute(null);
        return Assert.IsType<T>((await Ui.Appear()).BindingContext);
    }

    private static async Task Type(AuthenticationViewModel model, string pin)
    {
        foreach (var digit in pin)
        {
            await model.HitKeyCommand.ExecuteAsync(digit.ToString());
        }
    }

    [Fact]
    public void EveryPageLoadsItsLayoutWithTheSharedResourcesAndItsViewModel() => Device.Run(async () =>
    {
        Start();
        var withoutViewModel = new[] { "LoadingPageGalvelio", "ConfirmationPage", "PaymentFilesInfoPage", "AccountCreationProcessPage" };
        var failed = new List<string>();
        foreach (var type in AppShell.PageTypes())
        {
            try
            {
                var page = (ContentPage)AppShell.CreatePage(type);
                Assert.NotNull(page.Content);
                Assert.Equal(!withoutViewModel.Contains(type.Name), page.BindingContext is MobileApp.Shared.ViewModels.IViewModel);
            }
            catch (Exception exception)
            {
                failed.Add($"{type.Name}: {exception.GetBaseException().Message}");
            }
        }

        Assert.True(failed.Count == 0, string.Join("\n", failed));
    });

    [Fact]
    public void BANK_3_AWrongPinIsToldAndCleared_TheRightOneLogsIn() => Device.Run(async () =>
    {
        var attempts = new Queue<Func<object>>([() => throw new AuthenticationFailedException("wrong PIN"), () => new AttemptLoginResultGalvelio { Response = new AttemptLoginPkiResponse { ResultCode = AttemptLoginResult.Success } }]);
        Start(services => services.Fake<ILoginService>().On("InitializeLogin", _ => new InitializeLoginResult())
            .On("AttemptLoginDefault", _ => attempts.Dequeue()()).On("AfterLoginDefault", _ => new AfterLoginDefaultResult { Response = new AfterLoginResponse() }));
        await new PageNavigator<AuthenticationPage>().AddParameter("type", AuthenticationPageType.Login).AddParameter("user", new LoginUser { Id = "u1" }).Navigate();
        var model = Assert.IsType<AuthenticationViewModel>((await Ui.Appear()).BindingContext);

        await Type(model, "1357");
        Assert.Equal("●●●●○", model.PinMask);
        await Type(model, "9");
        Assert.Equal("wrong PIN", model.MessageHandler.Text);
        Assert.Equal("", model.Pin);

        await Type(model, "13579");
        await Ui.Settle();
        Assert.IsType<ServicesPage>(Ui.Current);
    });

    [Fact]
    public void BANK_7_ThePinFinishesTheScaSigning_ACardReaderResponseIsSentOnlyWhenComplete() => Device.Run(async () =>
    {
        Start();
        await new PageNavigator<AuthenticationPage>().AddParameter("type", AuthenticationPageType.StoredTransfers).AddParameter("signType", ScaSignType.StoredTransfer).Navigate();
        var model = Assert.IsType<AuthenticationViewModel>((await Ui.Appear()).BindingContext);
        await Type(model, "24680");
        Assert.Equal(("FinishPkiSigning", (object)ScaSignType.StoredTransfer), Fake<IScaSignProcessor>().Calls.Last());

        var ucr = Get<UcrSignViewModel>();
        ucr.SignType = ScaSignType.Transfer;
        foreach (var key in "1234567")
        {
            ucr.HitKeyCommand.Execute(key.ToString());
        }

        await ucr.ConfirmResponseCommand.ExecuteAsync(null);
        Assert.True(ucr.IsInvalidResponse);
        Assert.DoesNotContain(Fake<IScaSignProcessor>().Calls, call => call.Method == "FinishUcrSigning");

        ucr.HitKeyCommand.Execute("8");
        ucr.HitKeyCommand.Execute("9");
        await ucr.ConfirmResponseCommand.ExecuteAsync(null);
        Assert.Equal("12345678", ucr.Response);
        Assert.Equal(("FinishUcrSigning", (object)ScaSignType.Transfer), Fake<IScaSignProcessor>().Calls.Last());
    });

    [Theory]
    [InlineData(AuthenticationPageType.BankSwitch, typeof(IBankSwitchSigner))]
    [InlineData(AuthenticationPageType.Document, typeof(IDocumentSigner))]
    public void ThePinFinishesTheSigningThatOpenedThePage(AuthenticationPageType type, Type signer) => Device.Run(async () =>
    {
        Start();
        await new PageNavigator<AuthenticationPage>().AddParameter("type", type).Navigate();
        await Type(Assert.IsType<AuthenticationViewModel>((await Ui.Appear()).BindingContext), "24680");

        Assert.Equal(("FinishSigning", (object)"24680"), ((FakeController)_provider.GetRequiredService(signer)).Calls.Single());
    });

    [Fact]
    public void ABlockedInstallationIsToldAndRemovedFromTheDevice() => Device.Run(async () =>
    {
        Start(services => services.Fake<ILoginService>().On("AttemptLoginDefault", _ => throw new BlockInstallationException("blocked")));
        await new PageNavigator<AuthenticationPage>().AddParameter("type", AuthenticationPageType.Login).AddParameter("user", new LoginUser()).Navigate();
        var model = Assert.IsType<AuthenticationViewModel>((await Ui.Appear()).BindingContext);

        await Type(model, "24680");

        Assert.Equal("blocked", model.MessageHandler.Text);
        Assert.Contains(Fake<IUserService>().Calls, call => call.Method == "BlockInstallation");
    });

    [Fact]
    public void TheSigningWaysOfferedAreThoseTheServerAllows() => Device.Run(async () =>
    {
        Start();
        var model = Get<SignMethodSelectionViewModel>();
        model.SignMethodConfiguration = ScaSignProcessor.GetConfiguration(ScaSignType.Transfer,
            [new PkiScaAuthenticationConfigModel { ScaSigningPkiAuthenticationStatus = ScaSigningPkiAuthenticationStatus.Allowed },
             new UcrScaAuthenticationConfigModel { ScaSigningUcrAuthenticationStatus = ScaSigningUcrAuthenticationStatus.Allowed, CardList = [new DebitCardInfoModel()] }], null);

        Assert.True(model.SignPkiCommand.CanExecute(null));
        Assert.True(model.SignUcrCommand.CanExecute(null));
        Assert.False(model.SignItsmeCommand.CanExecute(null));
    });

    [Fact]
    public void BANK_2_CheckedCodesOpenTheSecurityCode_AWeakOneIsRefused() => Device.Run(async () =>
    {
        Start(services => services.Fake<IRegistrationService>().On("CheckRegistrationNumbers", _ => new ControllerResult<PostRegistrationCodesResponse> { Response = new() }));
        var model = await Open<RegistrationNumbersViewModel>("RegistrationNumbersPage");
        model.RegistrationManager.SubscriptionNumber = "1234";
        Assert.True(model.ValidateSubscriptionNumber(), "a code still being typed is not judged");
        model.RegistrationManager.SubscriptionNumber = "123456789002";
        model.RegistrationManager.InstallationNumber = "12345678903";

        var code = await Next<AuthenticationViewModel>(model.ConfirmCommand);
        Assert.Equal(AuthenticationPageType.RegistrationSetSecurityCode, code.Type);
        await Type(code, "11111");
        Assert.Equal(AppResources.password_validation_error_not_strong_enough, code.MessageHandler.Text);
        Assert.Equal(AuthenticationPageType.RegistrationSetSecurityCode, code.Type);

        await Type(code, "24680");
        await Ui.Settle();
        Assert.Equal(AuthenticationPageType.RegistrationRepeatSecurityCode, code.Type);
        Assert.Equal("24680", model.RegistrationManager.SecurityCode);
    });

    [Theory]
    [InlineData("1234", "12345678903", "registration_invalid_subscription_number_too_short", null)]
    [InlineData("123456789003", "12345678903", "registration_invalid_subscription_number", null)]
    [InlineData("123456789002", "1234567890", null, "registration_invalid_installation_number_too_short")]
    [InlineData("1234 5678 9002", "12345678904", null, "registration_invalid_installation_number")]
    public void WrongActivationCodesAreToldAndNotSent(string subscription, string installation, string subscriptionMessage, string installationMessage) => Device.Run(async () =>
    {
        Start();
        var model = await Open<RegistrationNumbersViewModel>("RegistrationNumbersPage");
        model.RegistrationManager.SubscriptionNumber = subscription;
        model.RegistrationManager.InstallationNumber = installation;

        await model.ConfirmCommand.ExecuteAsync(null);

        Assert.Equal(subscriptionMessage, model.SubscriptionNumberValidationMessage);
        Assert.Equal(installationMessage, model.InstallationNumberValidationMessage);
        Assert.Empty(Fake<IRegistrationService>().Calls);
    });

    [Fact]
    public void BANK_19_ABankSwitchIsFilledInStepByStepAndSentForSigning() => Device.Run(async () =>
    {
        var day = DateTime.Today.AddDays(10);
        Start(services => services.Fake<IBankSwitchService>()
            .On("GetBankSwitchConfiguration", _ => new ControllerResult<GetBankSwitchConfigResponse> { Response = new() { IsBankSwitchEnabledForUser = true, PreferredBankSwitchDateMin = day, PreferredBankSwitchDateMax = day.AddDays(30), PreferredBankSwitchDateEnabledDates = [day.AddDays(7)] } })
            .On("GetEligibleAccounts", _ => new[] { new BankAccountModel { BankAccountNumberIban = "BE71096123456769" } })
            .On("GetConditions", _ => new ControllerResult<GetBankSwitchConditionsResponse> { Response = new() { Conditions = [new() { Description = "terms" }] } })
            .On("ValidateBankSwitchApplication", _ => new ControllerResult<ValidateBankSwitchApplicationResponse> { Response = new() { ValidationId = "v1" } }));
        await Get<IBankSwitchManager>().StartBankSwitch(typeof(BankSwitchIntroPage));
        var type = Assert.IsType<BankSwitchAccountTypeViewModel>((await Ui.Appear()).BindingContext);
        Assert.False(type.NextCommand.CanExecute(null));
        type.SelectCheckingAccountCommand.Execute(null);

        var number = await Next<BankSwitchAccountNumberViewModel>(type.NextCommand);
        number.AccountNumber = "BE68 5390 0754 7035";
        await number.NextCommand.ExecuteAsync(null);
        Assert.Equal(AppResources.bank_switch_invalid_iban, number.AccountNumberValidationMessage);
        number.AccountNumber = "be68 5390 0754 7034";

        var holder = await Next<BankSwitchAccountHolderViewModel>(number.NextCommand);
        holder.FirstName = "Ann";
        Assert.False(holder.NextCommand.CanExecute(null));
        holder.LastName = "Peeters";

        var date = await Next<BankSwitchDateSelectionViewModel>(holder.NextCommand);
        date.Date = day.AddDays(3);
        await date.NextCommand.ExecuteAsync(null);
        Assert.Equal(AppResources.bank_switch_invalid_date_selection, date.ValidationMessage);
        date.Date = day.AddDays(7);

        var orders = await Next<BankSwitchPaymentOrdersViewModel>(date.NextCommand);
        Assert.Equal((5, 8), (orders.Progress, orders.BankSwitchManager.MaxProgress));
        var inform = await Next<BankSwitchInformViewModel>(orders.YesCommand);
        inform.ToggleInformCreditorsCommand.Execute(null);
        var close = await Next<BankSwitchCloseAccountViewModel>(inform.NextCommand);
        var conditions = await Next<BankSwitchConditionsViewModel>(close.NoCommand);
        Assert.Equal("terms", Assert.Single(conditions.Conditions).Description);
        Assert.False(conditions.NextCommand.CanExecute(null));
        conditions.ToggleAgreementCommand.Execute(null);
        await conditions.NextCommand.ExecuteAsync(null);

        var signer = Fake<IBankSwitchSigner>();
        var application = signer.Last<BankSwitchApplicationModel>();
        Assert.Equal(new[] { "Prepare", "StartSigning" }, signer.Calls.Select(call => call.Method));
        Assert.Equal(("BE71096123456769", "BE68539007547034", "Ann", "Peeters", day.AddDays(7)),
            (application.SelvezoBankAccountNumber, application.OtherBankAccountNumber, application.OtherBankAccountHolderFirstName, application.OtherBankAccountHolderLastName, application.PreferredTransferDate));
        Assert.Equal((true, true, false, false), (application.TakeOverPaymentOrders, application.InformCreditorsDirectDebit, application.InformPayersIncomingRecurringTransfers, application.OtherBankCloseAccount));
    });

    [Theory]
    [InlineData(GetItsMeUserInfoResultCode.Success, typeof(OnboardingItsmeDataPage))]
    [InlineData(GetItsMeUserInfoResultCode.OnboardingRefusedUserIsNotAdult, typeof(OnboardingUnderagePage))]
    [InlineData(GetItsMeUserInfoResultCode.OnboardingRefusedUserHasNoBelgianDomicile, typeof(OnboardingOutsideBelgiumPage))]
    [InlineData(GetItsMeUserInfoResultCode.UserIsAlreadyClientCanRegister, typeof(OnboardingAlreadyCustomerPage))]
    [InlineData(GetItsMeUserInfoResultCode.ItsmeFailure, typeof(OnboardingFailedPage))]
    public void BANK_20_WhatItsmeTellsDecidesWhetherTheOnboardingGoesOn(GetItsMeUserInfoResultCode code, Type page) => Device.Run(async () =>
    {
        Start(services => services.Fake<IItsmeService>().On("GetUserInfo", _ => new ControllerResult<GetItsMeUserInfoResponse>
        {
            HasError = code != GetItsMeUserInfoResultCode.Success,
            Response = new() { ResultCode = code, ItsMeUserInfoModel = new() { GivenName = "Ann", FamilyName = "Peeters" } }
        }));
        Get<IOnboardingManager>().ItsmeIntentData = new ItsMeIntentDataModel { ReferenceId = "r1" };

        await Shell.Current.GoToAsync("OnboardingItsmeDataPage");
        var current = await Ui.Appear();

        Assert.IsType(page, current);
        switch (current.BindingContext)
        {
            case OnboardingItsmeDataViewModel data:
                Assert.Equal("Ann Peeters", data.Name);
                Assert.True(data.NextCommand.CanExecute(null));
                break;
            case OnboardingAlreadyCustomerViewModel customer:
                Assert.Equal(AppResources.onboarding_customer_already_action_register, customer.ActionLabel);
                break;
        }
    });

    [Fact]
    public void BANK_20_TheNewCustomerIsFollowedUntilCreated() => Device.Run(async () =>
    {
        var statuses = new Queue<GetProspectStatusResponse>([
            new() { ResultCode = GetProspectResultCode.ProspectCreationInProgress, ContinuePolling = true, PolingIntervalInMs = 1 },
            new() { ResultCode = GetProspectResultCode.ProspectCreationSuccess }]);
        Start(services => services.Fake<IOnboardingService>().On("GetCountries", _ => Enumerable.Empty<ZalriFen.Frontend.Shared.Modules.OnBoarding.Models.CountryInfoModel>())
            .On("CreateProspect", _ => new ControllerResult<CreateProspectResponse> { Response = new() { HashedId = "p1" } })
            .On("GetProspectStatus", _ => statuses.Dequeue()));
        var manager = Get<IOnboardingManager>();
        manager.ItsmeIntentData = new ItsMeIntentDataModel { ReferenceId = "r1" };
        manager.Office = new() { HashedId = "o1" };

        await Shell.Current.GoToAsync("OnboardingCreationPage");
        await Ui.Appear();
        await Ui.Settle();

        Assert.IsType<OnboardingCompletedPage>(Ui.Current);
        Assert.Equal("p1", Fake<IOnboardingService>().Last<string>());
    });

    [Fact]
    public void BANK_22_TheCardChosenPaysTheBancontactPayment() => Device.Run(async () =>
    {
        Start();
        var cards = new[] { new MobilePaymentCardModel { HashedId = "c1" }, new MobilePaymentCardModel { HashedId = "c2" } };
        Get<IPaymentManager>().Cards = cards;
        Get<IPaymentManager>().PaymentId = "pay1";

        var model = await Open<BancontactCardSelectionViewModel>("BancontactCardSelectionPage");
        Assert.Equal(3, model.Items.Count);
        model.SelectedItem = cards[1];
        await model.SelectItemCommand.ExecuteAsync(null);

        Assert.Same(cards[1], Get<IPaymentManager>().SelectedCard);
        var signing = Fake<IScaSignProcessor>().Calls.Single(call => call.Method == "InitiateSigning");
        Assert.Equal(ScaSignType.MobilePayment, signing.Request);
    });

    [Theory]
    [InlineData(true, 1)]
    [InlineData(false, 0)]
    public void BANK_22_APayconiqEnrolmentOffersTheAccountsOnlyWithValidIdentityData_TheChosenOneIsSigned(bool kycValid, int accounts) => Device.Run(async () =>
    {
        Start(services => services.Fake<IPayconiqService>()
            .On("GetPayconiqKycInfo", _ => new PayconiqKycInfo { Response = new() { IsKycValid = kycValid, IsPayconiqEnrollmentEnabled = true } })
            .On("GetPayconiqEnrollmentBankAccounts", _ => new List<BankAccountModel> { new() { Name = "Zicht" } }));
        var model = await Open<PayconiqEnrollmentSelectBankAccountViewModel>("PayconiqEnrollmentSelectBankAccountPage");

        Assert.True(model.Initialized);
        Assert.Equal(accounts, model.BankAccounts.Count);
        Assert.Equal(!kycValid, model.MessageHandler.IsVisible);
        if (!kycValid)
        {
            return;
        }

        model.SelectedBankAccount = model.BankAccounts.Single();
        var sign = await Next<PayconiqEnrollmentSignViewModel>(model.SelectionChangedCommand);
        await sign.ApproveCommand.ExecuteAsync(null);
        Assert.Equal("Zicht", Get<IPayconiqEnrollmentManager>().SelectedBankAccount.Name);
        Assert.Equal(new[] { "Prepare", "StartSigning" }, Fake<IPayconiqEnrollmentSigner>().Calls.Select(call => call.Method));
    });
}
