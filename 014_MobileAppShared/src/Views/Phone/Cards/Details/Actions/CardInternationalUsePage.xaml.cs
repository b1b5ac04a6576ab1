/*
 * Page code-behind whose constructor only loads its XAML-declared layout.
 */
namespace MobileApp.Shared.Views.Phone.Cards.Details.Actions;

public partial class CardInternationalUsePage : BaseContentPage
{
    public CardInternationalUsePage()
    {
        // Builds the markup's controls; must run before they are used.
        InitializeComponent();
    }
}
