/*
 * Code-behind for a page that loads its XAML on construction and, each time the page appears,
 * queues a call that adds semantic descriptions to its StackLayout and Grid.
 */
using System.Runtime.CompilerServices;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Models.Payment;
using MobileApp.Shared.ViewModels.Payment.Details;
using DrameLix.Extensions;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Enums;

namespace MobileApp.Shared.Views.Phone.Payment.Details;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PaymentFilesSubsetDetailPage : BaseContentPage
{
    public PaymentFilesSubsetDetailPage()
    {
        InitializeComponent();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // The base call runs first, and the descriptions are added later through the dispatcher
        // rather than inline.
        this.GetDispatcher().Dispatch(() =>
        {
            StackLayout.AddSemanticPropertyDescription();
            Grid.AddSemanticPropertyDescription();
        });
    }
}
