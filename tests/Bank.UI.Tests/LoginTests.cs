/*
 * Drives the log-in view models through the Bank helpers inside Device.Run. One test checks that a
 * refused PIN keeps the PIN page asking until the right one reaches the services page. The other
 * takes the device offline so the log-in start fails, then runs the failure message's action once
 * back online.
 */
using MobileApp.Shared.Localization;
using MobileApp.Shared.ViewModels.Authentication;
using MobileApp.Shared.ViewModels.Main;
using Xunit;

/// <summary>The log-in's refusals and failures, on the app as the head starts it, against the stand-in bank server.</summary>
public class LoginTests
{
    [Fact]
    public void AWrongPinIsRefusedAndAskedAgain_TheRightOneThenLogsIn() => Device.Run(async () =>
    {
        var login = await Bank.Enrol();
        await login.LoginCommand.ExecuteAsync(null);
        var pin = await Bank.Shown<AuthenticationViewModel>();

        // A PIN other than Bank.Pin, so the page must stay and show the wrong-PIN text.
        await Bank.Type(pin, "13579");
        Assert.Equal(AppResources.authentication_wrong_pin, pin.MessageHandler.Text);

        await Bank.Type(pin, Bank.Pin);
        await Bank.Shown<ServicesViewModel>();
    });

    [Fact]
    public void AFailedLogInStartShowsTheServerUnavailableAndItsRetryLoadsTheUsers() => Device.Run(async () =>
    {
        var model = await Bank.Enrol();
        MauiDevice.Device.SetOnline(false);
        ((IPageController)Ui.Current).SendDisappearing();
        ((IPageController)Ui.Current).SendAppearing();
        await Ui.Settle();

        var message = model.LoginManager.BackendUnavailableMessage;
        Assert.Equal(AppResources.general_technical_difficulties, message.Text);

        MauiDevice.Device.SetOnline(true);
        await message.Action.ExecuteAsync(null);

        Assert.Null(model.LoginManager.BackendUnavailableMessage);
    });
}
