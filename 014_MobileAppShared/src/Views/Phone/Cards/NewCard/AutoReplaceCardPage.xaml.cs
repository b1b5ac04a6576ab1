using Microsoft.Maui.Controls.Xaml;
using MobileApp.Domain.Interfaces.AppEvents;
using MobileApp.Shared.ViewModels.Phone.Cards;
using MobileApp.Shared.VmContracts.Phone.Cards;

namespace MobileApp.Shared.Views.Phone.Cards.NewCard;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AutoReplaceCardPage : BaseContentPage {

    /// <summary>
    /// Points at the shared replace-card view model; nameof keeps this string in step with renames.
    /// </summary>
    public override string ViewModelName => nameof(ReplaceCardViewModel);

    public AutoReplaceCardPage() {
        // Loads the compiled XAML layout, so named elements exist only after this.
        InitializeComponent();
    }
}
