using MobileApp.Shared.ViewModels.Login;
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
}
