namespace MobileApp.Shared.Views.Phone.Accounts.Details.Actions.Cards;

/// <inheritdoc />
public partial class AccountDetailActionCardsListPage
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AccountDetailActionCardsListPage"/> class.
    /// </summary>
    public AccountDetailActionCardsListPage()
    {
        // Loads the XAML toolbar, card list and spinner, whose bindings expect an
        // AccountDetailActionCardsListViewModel.
        InitializeComponent();
    }
}
