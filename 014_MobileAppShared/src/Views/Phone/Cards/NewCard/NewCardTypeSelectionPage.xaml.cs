using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using MobileApp.Shared.Resources.Localization;
using MobileApp.Shared.Resources.Styles;
using MobileApp.Shared.ViewModels.Cards.NewCard;
using DrameLix.Essentials.Common;

namespace MobileApp.Shared.Views.Phone.Cards.NewCard;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class NewCardTypeSelectionPage : BaseContentPage
{
    public NewCardTypeSelectionPage()
    {
        // Bindings are compiled against NewCardTypeSelectionViewModel, so the binding context
        // given to this page must be one.
        InitializeComponent();
    }
}
