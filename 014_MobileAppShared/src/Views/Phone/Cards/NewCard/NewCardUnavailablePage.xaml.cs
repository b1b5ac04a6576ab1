/*
 * Code-behind for another BaseContentPage with compiled XAML; its constructor does nothing but
 * load that markup.
 */
using MobileApp.Shared.ViewModels.Cards.NewCard;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls.Xaml;

namespace MobileApp.Shared.Views.Phone.Cards.NewCard;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class NewCardUnavailablePage : BaseContentPage
{
    public NewCardUnavailablePage()
    {
        InitializeComponent();
    }
}
