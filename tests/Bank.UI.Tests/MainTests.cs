/*
 * Checks the products list and the default subscription page after log-in. Going offline before
 * the list opens must leave it empty with an error text, and showing the page again online must
 * fill it. The save command stays disabled until a subscription is picked, and that pick is
 * selected again when the page reopens.
 */
using MobileApp.Shared.Localization;
using MobileApp.Shared.ViewModels.Login;
using MobileApp.Shared.ViewModels.Main;
using Xunit;

/// <summary>The products tab and the subscriptions, on the app as the head starts it, against the stand-in bank server.</summary>
public class MainTests
{
    [Fact]
    public void AProductListThatFailsToLoadSaysSoInItsMessageBar_ShownAgainItLoads() => Device.Run(async () =>
    {
        await Bank.LogIn();
        MauiDevice.Device.SetOnline(false);
        // The device goes offline before the navigation, so the list's first load fails.
        var model = await Bank.Next<AccountsListViewModel>(Bank.Get<ServicesViewModel>().ToAccountsCommand);

        Assert.Equal(AppResources.general_technical_difficulties, model.MessageHandler.Text);
        Assert.Empty(model.Items);

        MauiDevice.Device.SetOnline(true);
        ((IPageController)Ui.Current).SendDisappearing();
        ((IPageController)Ui.Current).SendAppearing();
        await Ui.Settle();
        Assert.False(model.MessageHandler.IsVisible);
        Assert.NotEmpty(model.Items);
    });

    [Fact]
    public void TheDefaultSubscriptionIsSavedOnlyOnceOneIsChosen_AndChosenWhenThePageOpensAgain() => Device.Run(async () =>
    {
        await Bank.LogIn(Bank.BartSubscription);
        var model = await Bank.Open<DefaultSubscriptionSelectionViewModel>(SubscriptionSelectionViewModel.DefaultSubscriptionRoute);
        Assert.False(model.SaveSelectedSubscriptionCommand.CanExecute(null));

        model.SelectedSubscription = model.Subscriptions.Single(s => s.UserAccountNumber == Bank.BakerySubscription);
        await model.SaveSelectedSubscriptionCommand.ExecuteAsync(null);

        var again = await Bank.Open<DefaultSubscriptionSelectionViewModel>(SubscriptionSelectionViewModel.DefaultSubscriptionRoute);
        Assert.Equal(Bank.BakerySubscription, again.SelectedSubscription?.UserAccountNumber);
    });
}
