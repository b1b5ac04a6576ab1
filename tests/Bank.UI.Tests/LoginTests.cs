using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Login;
using MobileApp.Shared.Services;
using MobileApp.Shared.ViewModels.Login;
using MobileApp.Shared.Views.Phone.Authentication;
using MobileApp.Shared.Views.Phone.Login;
using MobileApp.Shared.Views.Phone.Main;
using DrameLix.Util;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Models;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Responses;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Enums;
using ZalriFen.Frontend.Shared.Modules.UserAccount.Models;
using Xunit;

public class LoginTests
{
    private static FakeController _login;

    /// <summary>
    /// The app started (the session opened) and its log-in page shown, the server answering with
    /// the given log-in starts one after the other.
    /// </summary>
    private static async Task<LoginViewModelGalvelio> ShowLogin(params InitializeLoginResult[] answers)
    {
        var queue = new Queue<InitializeLoginResult>(answers);
        Ui.Start(services =>
        {
            _login = services.Fake<ILoginService>().On("InitializeLogin", _ => queue.Dequeue());
        });
        await Ui.Appear();
        return Assert.IsType<LoginViewModelGalvelio>(Assert.IsType<LoginPageGalvelio>(Ui.Current).BindingContext);
    }

    private static InitializeLoginResult Users(params LoginUser[] users) => new() { LoginUsers = [.. users] };

    private static LoginUser User(LoginUserStatus status = LoginUserStatus.Actief) => new() { Id = "u1", FirstName = "Ann", Status = status, CanAuthenticate = true };

    [Theory]
    [InlineData(LoginUserStatus.Geblokeerd, true, false)]
    [InlineData(LoginUserStatus.RegistratieVervallen, false, true)]
    [InlineData(LoginUserStatus.Inactief, false, false)]
    public void AUserWhoCannotLogInIsToldWhyAndTheLogInStaysDisabled(LoginUserStatus status, bool blocked, bool expired) => Device.Run(async () =>
    {
        var model = await ShowLogin(Users(User(status)));

        Assert.False(model.LoginCommand.CanExecute(null));
        Assert.Equal(blocked, model.LoginManager.ShowInstallationBlockedMessage);
        Assert.Equal(expired, model.LoginManager.ShowCertificateExpiredMessage);
    });

    [Fact]
    public void AFailedLogInStartShowsTheServerUnavailableAndItsRetryLoadsTheUsers() => Device.Run(async () =>
    {
        var model = await ShowLogin(new InitializeLoginResult { HasError = true }, Users(User()));

        var message = model.LoginManager.BackendUnavailableMessage;
        Assert.Equal(AppResources.general_technical_difficulties, message.Text);
        Assert.False(model.LoginCommand.CanExecute(null));

        await message.Action.ExecuteAsync(null);

        Assert.Null(model.LoginManager.BackendUnavailableMessage);
        Assert.True(model.LoginCommand.CanExecute(null));
    });

    [Fact]
    public void ADeviceWithoutUsersOffersToRegister() => Device.Run(async () =>
    {
        var model = await ShowLogin(Users());

        Assert.True(model.CanRegister);
        Assert.False(model.HasUsers);
        Assert.False(model.LoginCommand.CanExecute(null));
    });

}
