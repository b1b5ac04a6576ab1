/*
 * Phone page code-behind; its constructor only builds the layout declared in XAML.
 */
using MobileApp.Shared.ViewModels.Investments;

namespace MobileApp.Shared.Views.Phone.Investments;

public partial class InvestmentFiscalCeilingPage : BaseContentPage
{
    public InvestmentFiscalCeilingPage()
    {
        InitializeComponent();
    }
}
