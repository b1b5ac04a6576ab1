
/*
 * Code-behind for a page that adds no logic beyond loading its layout.
 */
using MobileApp.Shared.ViewModels.Cards.NewCard;
namespace MobileApp.Shared.Views.Phone.Cards.NewCard;

public partial class CardReplacementReasonPage : BaseContentPage
{
    public CardReplacementReasonPage()
    {
        // Builds the controls declared in the paired XAML file.
        InitializeComponent();
    }
}
