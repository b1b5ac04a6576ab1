
/*
 * Phone page code-behind whose constructor only loads the layout its XAML declares.
 */
using MobileApp.Shared.ViewModels.Cards.NewCard;
namespace MobileApp.Shared.Views.Phone.Cards.NewCard;

public partial class CardAtRiskPage : BaseContentPage
{
    public CardAtRiskPage()
    {
        InitializeComponent();
    }
}
