/*
 * Code-behind for a phone page whose constructor only builds its compiled XAML-defined interface.
 */
using Microsoft.Maui.Controls.Xaml;

namespace MobileApp.Shared.Views.Phone.Investments;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class InvestmentAccountDetailPage : BaseContentPage
{
    public InvestmentAccountDetailPage()
    {
        InitializeComponent();
    }
}
