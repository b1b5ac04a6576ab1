/*
 * Code-behind for a MAUI page whose XAML layout is compiled at build time.
 */
using Microsoft.Maui.Controls.Xaml;


namespace MobileApp.Shared.Views.Phone.Cards.Details.Actions;


[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class CardLimitsPage : BaseContentPage
{
    public CardLimitsPage()
    {
        // Loads the controls declared in the page's XAML.
        InitializeComponent();
    }
}
