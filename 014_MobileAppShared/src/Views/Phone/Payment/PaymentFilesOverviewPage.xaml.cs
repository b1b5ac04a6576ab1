using System.CodeDom.Compiler;
using MobileApp.Shared.Behaviors.Common;
using Microsoft.Maui.Controls.Xaml;
using DrameLix.Util;
using MobileApp.Shared.ViewModels.Payment;

namespace MobileApp.Shared.Views.Phone.Payment;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PaymentFilesOverviewPage : BaseContentPage
{
    [GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    private LayoutItemTappedBehavior fileTappedBehavior;

    public PaymentFilesOverviewPage()
    {
        InitializeComponent();
        fileTappedBehavior.BindingContext = DependencyUtils.GetDependency<PaymentFilesOverviewViewModel>();
    }
}
