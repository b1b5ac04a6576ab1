/*
 * Starts the app, or logs in through a third-party payment link, and checks two rules. A payee can
 * be confirmed only with a name of allowed characters. A payment request cannot be confirmed once
 * its only payment is unticked.
 */
using MobileApp.Shared.Models.Startup;
using MobileApp.Shared.Configuration;
using MobileApp.Shared.Managers;
using MobileApp.Shared.ViewModels.Authentication;
using MobileApp.Shared.ViewModels.Profile.Beneficiaries;
using MobileApp.Shared.ViewModels.PSD2;
using DrameLix.Util;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Enums;
using Xunit;

/// <summary>Rules of the payee and third-party payment pages, on the app as the head starts it, against the stand-in bank server.</summary>
public class ProfileCommunicationTests
{
    [Theory]
    [InlineData("Anna", true)]
    [InlineData(" ", false)]
    [InlineData("Anna <b>", false)]
    public void APayeeIsSavedOnlyWithANameOfAllowedCharacters(string name, bool allowed) => Device.Run(async () =>
    {
        await Bank.StartApp();
        var model = await Bank.Open<ProfileBeneficiaryEditViewModel>("ProfileBeneficiaryEditPage");

        model.NameQuery = name;
        // The account field is filled, so only the name decides whether confirm is enabled.
        model.MaskedAccountQuery = "BE68 5390 0754 7034";

        Assert.Equal(allowed, model.ConfirmCommand.CanExecute(null));
    });

    [Fact]
    public void APaymentRequestWithEveryPaymentUntickedCannotBeSigned() => Device.Run(async () =>
    {
        var login = await Bank.Enrol();
        // The server's reply to the consent post becomes the session token. It is stored, with
        // Xs2a mode, before log-in so the PIN leads to the payment page.
        var identifier = await Bank.Post($"tpp/consent?subscription={Bank.AnaSubscription}&provider=BudgetApp&type=pis");
        PreferencesUtils.Set(AppConstants.MEM_KEY_XS2A_DATA, new Xs2aIntentDataModel { ScaSessionToken = identifier });
        Bank.Get<ILoginManager>().StartupMode = StartupModus.Xs2a;
        await login.LoginCommand.ExecuteAsync(null);
        await Bank.Type(await Bank.Shown<AuthenticationViewModel>(), Bank.Pin);
        var model = await Bank.Shown<Psd2PaymentViewModel>();
        // Polls every 50 ms for up to 5 000 ms, at most 100 checks, until confirm becomes
        // executable.
        for (var waited = 0; waited < 5_000 && !model.ConfirmCommand.CanExecute(null); waited += 50)
        {
            await Task.Delay(50);
        }

        Assert.True(model.ConfirmCommand.CanExecute(null));
        model.ToggleSelectionCommand.Execute(Assert.Single(model.PSD2Manager.Payments));

        Assert.False(model.ConfirmCommand.CanExecute(null));
    });
}
