/*
 * Content page deriving from BaseContentPage whose code-behind only builds its visual tree from
 * the compiled XAML markup; any layout or behavior comes from that markup and the base class.
 */
using System.Runtime.CompilerServices;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls.Xaml.Diagnostics;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.AndroidSpecific;
using CommunityToolkit.Maui;

using MobileApp.Shared.ViewControls.Common;

namespace MobileApp.Shared.Views.Phone.Cards.Details.Actions;
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class CardInternationalUsePeriodPage : BaseContentPage
{
    /// <summary>
    /// InitializeComponent creates the XAML-defined elements, so it must run before any code
    /// touches named elements, which would otherwise still be null.
    /// </summary>
    public CardInternationalUsePeriodPage()
        => InitializeComponent();
}
