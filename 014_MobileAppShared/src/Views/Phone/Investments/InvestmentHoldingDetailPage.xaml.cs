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

    /// <summary>
    /// The layout is built in code (CreateHoldingDetailsView).
    /// </summary>
    private void InitializeComponent() => Content = CreateHoldingDetailsView();
}
