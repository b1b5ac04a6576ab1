/*
 * Code-behind for a page derived from BaseContentPage whose XAML is compiled at build time; its
 * controls are declared in that markup.
 */
using MobileApp.Shared.ViewModels.Cards.NewCard;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;

namespace MobileApp.Shared.Views.Phone.Cards.NewCard;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class NewCardTypeSelectionPage : BaseContentPage
{
    public NewCardTypeSelectionPage()
    {
        // Builds the controls declared in the paired XAML, so any code that touches them must run
        // after this call.
        InitializeComponent();
    }
}
