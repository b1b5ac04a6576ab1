/*
 * Connects the payments page's XAML controls to a PaymentsViewModel. Instead of XAML bindings, the
 * constructor calls Bind extension methods. Each call returns a handler that is subscribed to
 * BindingContextPropertyChanged, so the connections depend on whatever BindingContext the page is
 * given. Tap gestures are tied to navigation commands. Labels, badges, busy and enabled states
 * read the stored-transfer and payment-file managers, and most bindings also supply a setter that
 * writes the value back. When the page appears, it runs the navigation hook.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.Mvvm;
using MobileApp.Shared.Resources.Strings;
using MobileApp.Shared.ViewModels.Main;
using static MobileApp.Shared.Controls.ClickableLabelExtension;

namespace MobileApp.Shared.Views.Phone.Main
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentsPage : BaseContentPage
    {
        public PaymentsPage()
        {
            // This must run before any Bind call, because InitializeComponent assigns the named
            // control fields from XAML; before it runs they are still null.
            InitializeComponent();

            // Every lambda casts the BindingContext to PaymentsViewModel, so a context of any
            // other non-null type throws InvalidCastException when the lambda is evaluated.
            BindingContextPropertyChanged += this.GoToTransferTapGestureRecognizer.Bind(x => ((PaymentsViewModel)x).GoToTransferCommand, true);
            BindingContextPropertyChanged += this.GoToReceiveTapGestureRecognizer.Bind(x => ((PaymentsViewModel)x).GoToReceiveCommand, true);
            BindingContextPropertyChanged += this.GoToPayTransferTapGestureRecognizer.Bind(x => ((PaymentsViewModel)x).GoToPayCommand, true);
            BindingContextPropertyChanged += this.GoToRecurringTransfersTapGestureRecognizer.Bind(x => ((PaymentsViewModel)x).GoToRecurringTransfersCommand, true);
            BindingContextPropertyChanged += this.GoToDirectDebitsTapGestureRecognizer.Bind(x => ((PaymentsViewModel)x).GoToDirectDebitsCommand, true);
            BindingContextPropertyChanged += this.GoToScheduledTransactionsTapGestureRecognizer.Bind(x => ((PaymentsViewModel)x).GoToScheduledTransactionsCommand, true);
            BindingContextPropertyChanged += this.GoToTransfersTapGestureRecognizer.Bind(x => ((PaymentsViewModel)x).GoToTransfersCommand, true);
            // Accessibility text is bound through a separate semantic-properties object rather
            // than on the view, and is paired with a setter back into StoredTransferManager.
            BindingContextPropertyChanged += this.TransfersSemanticProperties.Bind(x => ((PaymentsViewModel)x).StoredTransferManager.AccessibilityTransfersDescription, (x,value) => ((PaymentsViewModel)x).StoredTransferManager.AccessibilityTransfersDescription = value, true);
            BindingContextPropertyChanged += this.TransfersSemanticProperties.Bind(x => ((PaymentsViewModel)x).StoredTransferManager.AccessibilityTransfersHelpText, (x,value) => ((PaymentsViewModel)x).StoredTransferManager.AccessibilityTransfersHelpText = value, true);
            BindingContextPropertyChanged += this.TransfersView.Bind(BindingMidnight.Label.LabelTextProperty, x => ((PaymentsViewModel)x).StoredTransferManager.TransfersActionDescription, (x,value) => ((PaymentsViewModel)x).StoredTransferManager.TransfersActionDescription = value, true);
            BindingContextPropertyChanged += this.TransfersView.Bind(BindingMidnight.Label.BadgeProperty, x => ((PaymentsViewModel)x).StoredTransferManager.TransfersToSignCount, (x,value) => ((PaymentsViewModel)x).StoredTransferManager.TransfersToSignCount = value, true);
            BindingContextPropertyChanged += this.TransfersView.Bind(MidnightIconLabel.IconSuffixBadgeProperty, x => ((PaymentsViewModel)x).StoredTransferManager.TransfersActionsCount, (x,value) => ((PaymentsViewModel)x).StoredTransferManager.TransfersActionsCount = value, true);
            // The button's enabled state is the inverse of the fetching flag: while stored
            // transfers load (true), the button is disabled (false), and the setter negates again
            // on the way back.
            BindingContextPropertyChanged += this.BtnGoToTransfers.Bind(Button.IsEnabledProperty, x => !((PaymentsViewModel)x).IsFetchingStoredTransfers, (x,value) => ((PaymentsViewModel)x).IsFetchingStoredTransfers = !value);

            // The null-forgiving operator only silences compiler warnings; it adds no runtime null
            // check on the cast view model.
            BindingContextPropertyChanged += this.TransferFilesSemanticProperties.Bind(x => ((PaymentsViewModel)x)!.PaymentFileManager.AccessibilityPaymentFilesDescription, (x,value) => ((PaymentsViewModel)x)!.PaymentFileManager.AccessibilityPaymentFilesDescription = value, true);
            BindingContextPropertyChanged += this.TransferFilesView.Bind<MidnightIconLabel, bool>(x => ((PaymentsViewModel)x)!.IsProfessional, (x,value) => ((PaymentsViewModel)x)!.IsProfessional = value, true);
            BindingContextPropertyChanged += this.TransferFilesView.Bind(x => ((PaymentsViewModel)x)!.IsPaymentFilesEnabled, (x,value) => ((PaymentsViewModel)x)!.IsPaymentFilesEnabled = value, true);
            BindingContextPropertyChanged += this.GoToPaymentFilesTapGestureRecognizer.Bind(x => ((PaymentsViewModel)x).GoToPaymentFilesCommand, true);
            BindingContextPropertyChanged += this.TransferFilesView.Bind(BindingMidnight.Label.LabelTextProperty, x => ((PaymentsViewModel)x).PaymentFileManager.PaymentFilesDescription, (x,value) => ((PaymentsViewModel)x).PaymentFileManager.PaymentFilesDescription = value, true);
            BindingContextPropertyChanged += this.TransferFilesView.Bind(BindingMidnight.Label.BadgeProperty, x => ((PaymentsViewModel)x).PaymentFileManager.PaymentFilesCount, (x,value) => ((PaymentsViewModel)x).PaymentFileManager.PaymentFilesCount = value, true);
            BindingContextPropertyChanged += this.TransferFilesView.Bind(MidnightIconLabel.IconSuffixBadgeProperty, x => ((PaymentsViewModel)x).PaymentFileManager.PaymentFilesCount, (x,value) => ((PaymentsViewModel)x).PaymentFileManager.PaymentFilesCount = value, true);
            BindingContextPropertyChanged += this.TransferFilesView.Bind(MidnightIconLabel.IsBusyProperty, x => ((PaymentsViewModel)x).IsFetchingPaymentFiles, (x,value) => ((PaymentsViewModel)x).IsFetchingPaymentFiles = value);
            BindingContextPropertyChanged += this.ProfessionalTag.Bind<Border, bool>(x => ((PaymentsViewModel)x!).IsProfessional, (x,value) => ((PaymentsViewModel)x)!.IsProfessional = value, true);
            BindingContextPropertyChanged += this.TransferFilesView.Bind(x => ((PaymentsViewModel)x).IsPaymentFilesEnabled, (x,value) => ((PaymentsViewModel)x).IsPaymentFilesEnabled = value, true);

            BindingContextPropertyChanged += this.GoToScheduledTransactionsTapGestureRecognizer.Bind(x => ((PaymentsViewModel)x).GoToUnderConstructionCommand, true);

            this.IsLandscape = new(this,true);

            // The whole view model is passed through, with IsLandscapeChanged as the callback, so
            // orientation handling receives the new context.
            BindingContextPropertyChanged += this.Bind<PaymentsViewModel>(x => x, IsLandscapeChanged);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The navigation hook runs on every appearance, after the base page's appearing logic
            // has completed.
            OnNavigatedTo();
        }
    }
}
