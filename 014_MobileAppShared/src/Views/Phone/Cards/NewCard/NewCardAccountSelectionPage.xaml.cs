namespace MobileApp.Shared.Views.Phone.Cards.NewCard;

/// <summary>
/// Page for account selection in new card renewal flow
/// </summary>
public partial class NewCardAccountSelectionPage : BaseContentPage
{
    /// <summary>
    /// Constructor
    /// </summary>
    public NewCardAccountSelectionPage()
    {
        // Builds the XAML tree and bindings. Must run before the page is shown.
        InitializeComponent();
    }
}
