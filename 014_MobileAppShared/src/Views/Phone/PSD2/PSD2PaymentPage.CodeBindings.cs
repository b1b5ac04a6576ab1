/*
 * Binds the payment page's controls to its view model in code, relying on the page's binding
 * context, which is not set here. The constructor first creates the named controls, then binds
 * page-level flags and commands, then the single-payment fields, then the periodic-payment fields.
 * Single-payment fields read through PSD2Manager.Payment and Payments, while periodic fields read
 * through the view model's PeriodicPayment, so the two forms show different model objects.
 */
using MobileApp.Shared.Managers;
using MobileApp.Shared.ViewModels.PSD2;
using ZalriFen.Frontend.Shared.Modules.XS2A.Models;

namespace MobileApp.Shared.Views.Phone.PSD2;

public partial class PSD2PaymentPage : BaseContentPage
{
    private const string PaymentsPath = $"{nameof(Psd2PaymentViewModel.PSD2Manager)}.{nameof(IPSD2Manager.Payments)}";
    private const string PaymentPath = $"{nameof(Psd2PaymentViewModel.PSD2Manager)}.{nameof(IPSD2Manager.Payment)}";
    private const string PeriodicPaymentPath = nameof(Psd2PaymentViewModel.PeriodicPayment);

    public PSD2PaymentPage()
    {
        // This must run first, because the named controls used below are only created here.
        InitializeComponent();

        SetBinding(CloseCommandProperty, new Binding(nameof(Psd2PaymentViewModel.CloseCommand)));

        // HasSkipStepButton follows IsValid.
        SetBinding(HasSkipStepButtonProperty, nameof(Psd2PaymentViewModel.IsValid));

        // Step 2 exists only when IsPeriodicPayment is true.
        SetBinding(HasStep2Property, nameof(Psd2PaymentViewModel.IsPeriodicPayment));

        // Single payment
        dataSheet1.SetBinding(DataList.ListProperty, PaymentsPath);
        dataSheet1.SetBinding(DataList.DescriptionProperty, nameof(Psd2PaymentViewModel.AmountDescription));

        dataSheet2.SetBinding(DataList.DescriptionProperty, $"{PaymentPath}.{nameof(XS2APaymentModel.DebtorName)}");
        DebtorDescriptionField.SetBinding(CoreEntry.TextProperty, nameof(Psd2PaymentViewModel.DebtorDescription));
        CreditorNameField.SetBinding(CoreEntry.TextProperty, $"{PaymentPath}.{nameof(XS2APaymentModel.CreditorName)}");
        CreditorBankAccountNumberField.SetBinding(CoreEntry.TextProperty, $"{PaymentPath}.{nameof(XS2APaymentModel.CreditorBankAccountNumber)}");
        StatementField.SetBinding(CoreEntry.TextProperty, $"{PaymentPath}.{nameof(XS2APaymentModel.Statement)}");

        dataSheet3.SetBinding(DataList.DescriptionProperty, nameof(Psd2PaymentViewModel.ExecutionDate));

        PeriodicPaymentSettingsConfirmButton.SetBinding(Button.CommandProperty, nameof(Psd2PaymentViewModel.ConfirmCommand));
        // The settings confirm button is shown only for periodic payments; it shares
        // ConfirmCommand with the button at the end.
        PeriodicPaymentSettingsConfirmButton.SetBinding(Button.IsVisibleProperty, nameof(Psd2PaymentViewModel.IsPeriodicPayment));

        // Periodic payment
        DescriptionTextField.SetBinding(CoreEntry.TextProperty, nameof(Psd2PaymentViewModel.AmountDescription));

        PeriodicDebtorNameField.SetBinding(CoreEntry.TextProperty, $"{PeriodicPaymentPath}.{nameof(XS2APaymentModel.DebtorName)}");
        PeriodicDebtorDescriptionField.SetBinding(CoreEntry.TextProperty, nameof(Psd2PaymentViewModel.DebtorDescription));
        PeriodicCreditorNameField.SetBinding(CoreEntry.TextProperty, $"{PeriodicPaymentPath}.{nameof(XS2APaymentModel.CreditorName)}");
        PeriodicCreditorBankAccountNumberField.SetBinding(CoreEntry.TextProperty, $"{PeriodicPaymentPath}.{nameof(XS2APaymentModel.CreditorBankAccountNumber)}");
        PeriodicStatementField.SetBinding(CoreEntry.TextProperty, $"{PeriodicPaymentPath}.{nameof(XS2APaymentModel.Statement)}");
        // PaymentFrequency is a member of XS2APeriodicPaymentModel, so this path resolves only
        // when PeriodicPayment holds that model type.
        PeriodicPaymentFrequencyPicker.SetBinding(Picker.SelectedItemProperty, $"{PeriodicPaymentPath}.{nameof(XS2APeriodicPaymentModel.PaymentFrequency)}");
        // Start and end dates bind to the view model's description properties rather than to
        // PeriodicPayment fields.
        PeriodicStartField.SetBinding(CoreEntry.TextProperty, nameof(Psd2PaymentViewModel.StartDescription));
        PeriodicEndField.SetBinding(CoreEntry.TextProperty, nameof(Psd2PaymentViewModel.EndDescription));

        PeriodicPaymentConfirmButton.SetBinding(Button.CommandProperty, nameof(Psd2PaymentViewModel.ConfirmCommand));
    }
}
