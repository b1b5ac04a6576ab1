
/*
 * Code-behind for a page that adds no behaviour of its own.
 */
using MobileApp.Shared.ViewModels.Cards.NewCard;
namespace MobileApp.Shared.Views.Phone.Cards.NewCard;

public partial class CardReplacementRiskAssessmentPage : BaseContentPage
{
    public CardReplacementRiskAssessmentPage()
    {
        // Creates the page's controls from its XAML markup.
        InitializeComponent();
    }
}
