using MobileApp.Shared.Localization;
using MobileApp.Shared.Services;
using MobileApp.Shared.ViewModels.Error;
using MobileApp.Shared.ViewModels.Login;
using MobileApp.Shared.Views.Phone.Error;
using MobileApp.Shared.Views.Phone.Login;
using Xunit;

public class StartTests
{
    [Fact]
    public void BANK_1_StartupOpensTheSessionThenShowsTheLogIn_AFailureShowsTheErrorPageWhoseRetryStartsAgain() => Device.Run(async () =>
    {
        var attempts = new Queue<bool>([false, true]);
        Ui.Start(services => services.Fake<IStartupService>().On("Startup", _ => attempts.Dequeue()));
        await Ui.Appear();

        var error = Assert.IsType<ErrorPageGalvelio>(Ui.Current);
        var model = Assert.IsType<ErrorViewModelGalvelio>(error.BindingContext);
        Assert.Equal(AppResources.error_no_connection_title, model.ErrorManager.Title);

        model.RetryCommand.Execute(null);
        await Ui.Settle();

        Assert.IsType<LoginPageGalvelio>(Ui.Current);
        Assert.IsType<LoginViewModelGalvelio>(Ui.Current.BindingContext);
        Assert.Empty(attempts);
    });
}
