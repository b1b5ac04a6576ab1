/*
 * Starts the app and checks that every page type builds with content and the expected binding
 * context. It also checks that the signing commands follow the server's configuration and that bad
 * activation codes get their own field message. The onboarding start and customer creation busy
 * flags must be cleared when their requests fail offline.
 */
using MobileApp.Shared;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Authentication;
using MobileApp.Shared.Models.Startup;
using MobileApp.Shared.Processors;
using MobileApp.Shared.Services;
using MobileApp.Shared.ViewModels.Onboarding;
using MobileApp.Shared.ViewModels.Registration;
using MobileApp.Shared.ViewModels.ScaSigning;
using ZalriFen.Frontend.Shared.Communication.Response.Enums;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;
using Xunit;

/// <summary>The app's pages, the signing ways and the enrolment codes, on the app as the head starts it.</summary>
public class OnboardingSigningTests
{
    [Fact]
    public void EveryPageLoadsItsLayoutWithTheSharedResourcesAndItsViewModel() => Device.Run(async () =>
    {
        await Bank.StartApp();
        // These pages are expected to have no IViewModel binding context, and every other page
        // must have one.
        var withoutViewModel = new[] { "LoadingPageGalvelio", "ConfirmationPage", "PaymentFilesInfoPage", "AccountCreationProcessPage" };
        var failed = new List<string>();
        foreach (var type in AppShell.PageTypes())
        {
            // Each failure is collected instead of thrown, so one run names every broken page with
            // its innermost exception message.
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
    public void TheSigningWaysOfferedAreThoseTheServerAllows() => Device.Run(async () =>
    {
        await Bank.StartApp();
        var model = Bank.Get<SignMethodSelectionViewModel>();
        // Only PKI and UCR configurations are given, UCR with one card, so the itsme command must
        // stay disabled.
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
    public void WrongActivationCodesAreToldBeforeAnythingIsSent(string subscription, string installation, string subscriptionMessage, string installationMessage) => Device.Run(async () =>
    {
        await Bank.StartApp();
        var model = await Bank.Open<RegistrationNumbersViewModel>("RegistrationNumbersPage");
        model.RegistrationManager.SubscriptionNumber = subscription;
        model.RegistrationManager.InstallationNumber = installation;

        await model.ConfirmCommand.ExecuteAsync(null);

        // Comparing both messages as a tuple also proves that the other field has no message.
        Assert.Equal((subscriptionMessage, installationMessage), (model.SubscriptionNumberValidationMessage, model.InstallationNumberValidationMessage));
    });

    [Fact]
    public void AnOnboardingStartThatFailsLeavesTheStartButtonReady() => Device.Run(async () =>
    {
        await Bank.StartApp();
        var model = await Bank.Open<OnboardingWelcomeViewModel>("OnboardingWelcomePage");
        // The device goes offline after the page opens, so only the start command's request fails.
        MauiDevice.Device.SetOnline(false);

        await model.StartOnboardingCommand.ExecuteAsync(null);

        // The busy flag must be cleared after the failed start.
        Assert.False(model.IsStartingOnboarding);
    });

    [Fact]
    public void ARetryOfTheCustomerCreationThatFailsShowsTheRetryAgain() => Device.Run(async () =>
    {
        await Bank.StartApp();
        var onboarding = Bank.Get<IOnboardingManager>();
        // The itsme data, personal details and office are filled in on the shared onboarding
        // manager before the creation page opens.
        onboarding.ItsmeIntentData = new ItsMeIntentDataModel { ReferenceId = "not identified" };
        onboarding.Personal = new() { Email = "lotte.maes@example.org", Phone = "+32470991203", CountryOfBirth = "België" };
        onboarding.Office = (await Bank.Get<IOfficeService>().SearchOffices("Gent")).First();
        var model = await Bank.Open<OnboardingCreationViewModel>("OnboardingCreationPage");
        MauiDevice.Device.SetOnline(false);

        await model.RetryCommand.ExecuteAsync(null);

        // After the failed retry the creating flag must be false again, so the retry is offered
        // once more.
        Assert.False(onboarding.IsCreatingProspect);
    });
}
