using MobileApp.Shared.Localization;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Processors;
using MobileApp.Shared.Services;
using MobileApp.Shared.ViewModels.Login;
using MobileApp.Shared.ViewModels.Main;
using MobileApp.Shared.Views.Phone.Main;
using DrameLix.Logging;
using DrameLix.Session;
using DrameLix.Util;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.Logout.Interfaces;
using ZalriFen.Frontend.Shared.Modules.UserAccount.Models;
using ZalriFen.Frontend.Shared.Modules.UserAccount.Responses;
using Xunit;

public class MainTests
{
    [Fact]
    public void AProductListThatFailsToLoadSaysSoInItsMessageBar_ChoosingAnAccountOpensIt() => Device.Run(async () =>
    {
        var accounts = new Queue<Func<IEnumerable<BankAccountModel>>>([() => throw new HttpRequestException("down"), () => [new BankAccountModel { BankAccountNumberIban = "BE68539007547034" }]]);
        Ui.Start(services => services.Fake<IBankAccountService>().On("GetAccounts", _ => accounts.Dequeue()()));
        await Shell.Current.GoToAsync("///ServicesPage");
        await ((ServicesViewModel)(await Ui.Appear()).BindingContext).ToAccountsCommand.ExecuteAsync(null);
        var model = Assert.IsType<AccountsListViewModel>(Assert.IsType<AccountsListPage>(await Ui.Appear()).BindingContext);

        Assert.Equal(AppResources.general_technical_difficulties, model.MessageHandler.Text);
        Assert.Empty(model.Items);

        // Shown again, the list loads again.
        ((IPageController)Ui.Current).SendDisappearing();
        ((IPageController)Ui.Current).SendAppearing();
        await Ui.Settle();
        Assert.False(model.MessageHandler.IsVisible);
        await model.SelectCommand.ExecuteAsync(Assert.Single(model.Items));
        Assert.EndsWith("/AccountDetailActionBankAccountDetailsPage", Shell.Current.CurrentState.Location.OriginalString);
    });

    [Fact]
    public void TheDefaultSubscriptionIsSavedOnlyOnceOneIsChosen() => Device.Run(async () =>
    {
        Ui.Start(services => services.Fake<IUserAccountService>().On("GetUserAccounts", _ => new[] { new UserAccountSelectionModel { UserAccountNumber = "A1" } }.AsEnumerable()));
        await Shell.Current.GoToAsync("DefaultSubscriptionSelectionPage");
        var model = Assert.IsType<DefaultSubscriptionSelectionViewModel>((await Ui.Appear()).BindingContext);

        Assert.False(model.SaveSelectedSubscriptionCommand.CanExecute(null));
        model.SelectedSubscription = Assert.Single(model.Subscriptions);
        await model.SaveSelectedSubscriptionCommand.ExecuteAsync(null);

        Assert.Equal("A1", PreferencesUtils.GetString(DefaultSubscriptionSelectionViewModel.DefaultSubscriptionKey));
    });
}
