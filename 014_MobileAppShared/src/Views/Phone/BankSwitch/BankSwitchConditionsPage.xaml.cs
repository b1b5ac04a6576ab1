/*
 * Page code-behind that builds its XAML, then gives one named behavior a resolved view model as
 * its binding context.
 */
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.Behaviors.Common;
using MobileApp.Shared.ViewModels.BankSwitch;
using DrameLix.Util;

namespace MobileApp.Shared.Views.Phone.BankSwitch;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class BankSwitchConditionsPage : BaseContentPage
{
    public BankSwitchConditionsPage()
    {
        InitializeComponent();
        // Must follow InitializeComponent, which creates the behavior field.
        conditionTappedBehavior.BindingContext = DependencyUtils.GetDependency<BankSwitchConditionsViewModel>();
    }
}
