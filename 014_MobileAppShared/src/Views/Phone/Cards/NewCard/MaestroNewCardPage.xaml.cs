/*
 * Code-behind for a MAUI page based on BaseContentPage, whose layout comes entirely from its
 * compiled XAML.
 */
using MobileApp.Shared.ViewModels.Cards.NewCard;
using MobileApp.Shared.ViewControls.Common;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Layouts;
using Grid = Microsoft.Maui.Controls.Grid;
using Span = Microsoft.Maui.Controls.Span;
using VerticalStackLayout = Microsoft.Maui.Controls.VerticalStackLayout;

namespace MobileApp.Shared.Views.Phone.Cards.NewCard;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MaestroNewCardPage : BaseContentPage
{
    public MaestroNewCardPage()
    {
        // Builds the XAML-defined controls; named elements stay null until this runs.
        InitializeComponent();
    }
}
