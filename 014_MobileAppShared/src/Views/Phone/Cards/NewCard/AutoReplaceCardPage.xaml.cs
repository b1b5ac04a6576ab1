using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.ViewModels.Cards.NewCard;

namespace MobileApp.Shared.Views.Phone.Cards.NewCard;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AutoReplaceCardPage : BaseContentPage {

    /// <summary>
    /// Points at the shared replace-card view model; nameof keeps this string in step with renames.
    /// </summary>
    public override string ViewModelName => nameof(ReplaceCardViewModel);
#if false // repeats the constructor of AutoReplaceCardPage.InitializeComponent.cs, which the build keeps (it also styles the page)

    public AutoReplaceCardPage() {
        // Loads the compiled XAML layout, so named elements exist only after this.
        InitializeComponent();
    }
#endif
}
