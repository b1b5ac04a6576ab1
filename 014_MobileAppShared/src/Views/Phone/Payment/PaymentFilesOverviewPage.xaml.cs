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

    /// <summary>
    /// The groups' summaries (CreatePaymentFilesOverviewSections), then the files of the group shown,
    /// each opening its detail when tapped.
    /// </summary>
    private void InitializeComponent()
    {
        Shell.SetTabBarIsVisible(this, false);
        SetBinding(TitleProperty, new LocalizationResourceManager.Maui.TranslateExtension { Text = "paymentfiles_overview_page_title" }.ProvideValue(null));
        var title = new Label { FontAttributes = FontAttributes.Bold, FontSize = 18 };
        title.SetBinding(Label.TextProperty, nameof(PaymentFilesOverviewViewModel.ShownPaymentFilesTitle));
        var files = new VerticalStackLayout { Spacing = 12 };
        files.SetBinding(BindableLayout.ItemsSourceProperty, nameof(PaymentFilesOverviewViewModel.ShownPaymentFiles));
        if (Application.Current?.Resources.TryGetValue("PaymentFileTemplate", out var template) == true)
        {
            BindableLayout.SetItemTemplate(files, (DataTemplate)template);
        }
        fileTappedBehavior = new LayoutItemTappedBehavior();
        fileTappedBehavior.SetBinding(LayoutItemTappedBehavior.CommandProperty, nameof(PaymentFilesOverviewViewModel.GoToPaymentFileDetailCommand));
        files.Behaviors.Add(fileTappedBehavior);
        Content = new ScrollView { Content = new VerticalStackLayout { Padding = new Thickness(16), Spacing = 16, Children = { new ViewControls.Common.MessageControl(), CreatePaymentFilesOverviewSections(), title, files } } };
    }
}
