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

}
