using MobileApp.Shared.ViewModels.Cards.Details.Actions.CreditCard;
using MobileApp.Shared.ViewControls.Common;

namespace MobileApp.Shared.Views.Phone.Cards.Details.Actions.CreditCard;

public partial class CreditCardLimitPeriodPage : BaseContentPage
{
    #region Constructors

    public CreditCardLimitPeriodPage()
    {
        // Builds the XAML layout; its compiled bindings expect a CreditCardLimitPeriodViewModel
        // context.
        InitializeComponent();
    }

    #endregion
}
