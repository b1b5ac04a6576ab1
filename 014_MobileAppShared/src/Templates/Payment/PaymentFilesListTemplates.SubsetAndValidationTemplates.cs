/*
 * Supplies data templates for payment-file list items, alongside the XAML-defined resources the
 * constructor loads: each template builds a fresh control per item and binds its property to the
 * item itself.
 */
namespace MobileApp.Shared.Templates.Payment;

using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models;

using MobileApp.Shared.ViewControls.Payment;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PaymentFilesListTemplates : ResourceDictionary
{
    public PaymentFilesListTemplates()
    {
        this.InitializeComponent();
    }

    private static DataTemplate CreatePaymentFileSubsetTemplate()
    {
        return new DataTemplate(() =>
        {
            var control = new PaymentFileSubsetControl();
            // Binding.SelfPath passes the whole item in the binding context to the control, not
            // one of its members.
            control.SetBinding(PaymentFileSubsetControl.PaymentFileSubsetProperty, new Binding(Binding.SelfPath));
            return control;
        });
    }

    private static DataTemplate CreatePaymentFileValidationTemplate()
    {
        return new DataTemplate(() =>
        {
            var control = new PaymentFileValidationControl();
            control.SetBinding(PaymentFileValidationControl.PaymentFileValidationProperty, new Binding(Binding.SelfPath));
            return control;
        });
    }
}
