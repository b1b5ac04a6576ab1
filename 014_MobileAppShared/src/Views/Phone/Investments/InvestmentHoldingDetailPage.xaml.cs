using MobileApp.Shared.Models.Investments;
using MobileApp.Shared.ViewModels.Phone.Investments;

namespace MobileApp.Shared.Views.Phone.Investments;
/// <summary>
/// Page for displaying details of a single investment holding.
/// </summary>
public partial class InvestmentHoldingDetailPage : BaseContentPage
{
    /// <summary>
    /// Initializes a new instance of <see cref="InvestmentHoldingDetailPage"/>.
    /// </summary>
    public InvestmentHoldingDetailPage()
    {
        // Builds the layout from the XAML markup; named elements stay null until this call runs.
        InitializeComponent();
    }
}
