using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.ViewModels.Cards.NewCard;
using DrameLix.Essentials.Common;
using static MobileApp.Shared.Views.Popup.Cards.NewCardMaximumCardLimitationReachedPopup;

namespace MobileApp.Shared.Views.Phone.Cards.NewCard;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class NewCardUnavailablePage : BaseContentPage
{
    public NewCardUnavailablePage()
    {
        // Bindings expect a NewCardUnavailableViewModel; both office labels stay hidden while its
        // Office is null.
        InitializeComponent();
    }
}
