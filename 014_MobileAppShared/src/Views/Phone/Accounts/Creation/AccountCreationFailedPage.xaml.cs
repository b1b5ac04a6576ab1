namespace MobileApp.Shared.Views.Phone.Accounts.Creation;

/// <summary>
/// The account creation failed page.
/// </summary>
public partial class AccountCreationFailedPage : BaseContentPage
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AccountCreationFailedPage"/> class.
    /// </summary>
    public AccountCreationFailedPage()
    {
        this.InitializeComponent();
    }

    /// <inheritdoc/>
    protected override bool OnBackButtonPressed()
    {
        // Returning true marks the back press handled, so only the Next button leaves this page.
        return true;
    }
}
