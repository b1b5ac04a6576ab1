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

    [Fact]
    public void BANK_3_LogInOpensTheAuthenticationOfTheEnrolledUser() => Device.Run(async () =>
    {
        var model = await ShowLogin(Users(User()));

        Assert.Equal("Ann", model.SelectedUser.Name);
        await model.LoginCommand.ExecuteAsync(null);

        Assert.IsType<AuthenticationPage>(Ui.Current);
        Assert.Same(model.SelectedUser, model.LoginManager.LoginUser);
    });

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

    [Fact]
    public void BANK_3_ARefusedSubscriptionIsToldOnThePage_AnAcceptedOneOpensTheProducts() => Device.Run(async () =>
    {
        await ShowLogin(Users(User()));
        var results = new Queue<SelectSubscriptionResult>([new() { HasError = true, Message = "refused" }, new()]);
        _login.On("SelectSubscription", _ => results.Dequeue()).On("AfterLoginDefault", _ => new AfterLoginDefaultResult { Response = new AfterLoginResponse() });
        var manager = (ILoginManager)DependencyUtils.GetDependency(typeof(ILoginManager));
        var subscriptions = new UserAccountSelectionModel[] { new() { UserAccountNumber = "A1" }, new() { UserAccountNumber = "B2" } };

        await manager.CompleteLoginDefault(new AttemptLoginResultGalvelio { Response = new AttemptLoginPkiResponse { ResultCode = AttemptLoginResult.SuccessSelectAbo, AvailableUserAccounts = [.. subscriptions] } });
        var page = await Ui.Appear();
        var model = Assert.IsType<SubscriptionSelectionViewModel>(Assert.IsType<SubscriptionSelectionPage>(page).BindingContext);
        Assert.Equal(subscriptions, model.Subscriptions);

        // Choosing in the list selects.
        model.SelectedSubscription = subscriptions[1];
        await Ui.Settle();
        Assert.Equal("refused", model.MessageHandler.Text);
        Assert.Null(model.SelectedSubscription);

        model.SelectedSubscription = subscriptions[1];
        await Ui.Settle();
        Assert.Equal("B2", _login.Last<string>());
        Assert.IsType<ServicesPage>(Ui.Current);
    });
}
