/*
 * A view for one payment file list item: the item comes in through a bindable property, and each
 * tap flips that item's selection flag.
 */
using CommunityToolkit.Maui.Views;
using MobileApp.Shared.Models.Payment;

namespace MobileApp.Shared.ViewControls.Payment;

public partial class PaymentFileControl : ContentView
{
    /// <summary>
    /// Registered as a bindable property, so the item can be supplied by data binding.
    /// </summary>
    public static readonly BindableProperty PaymentFileProperty =
        BindableProperty.Create(
            nameof(PaymentFile),
            typeof(PaymentFileModelListItem),
            typeof(PaymentFileControl));

    public PaymentFileModelListItem? PaymentFile
    {
        get { return (PaymentFileModelListItem?)GetValue(PaymentFileProperty); }
        set { SetValue(PaymentFileProperty, value); }
    }

    public PaymentFileControl()
    {
        try
        {
            InitializeComponent();
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
        }
    }


    /// <summary>
    /// Inverts IsSelected on the bound item itself, not on the control.
    /// </summary>
    private void OnTap(object sender, EventArgs e)
    {
        PaymentFile.IsSelected = !PaymentFile.IsSelected;
    }
}
