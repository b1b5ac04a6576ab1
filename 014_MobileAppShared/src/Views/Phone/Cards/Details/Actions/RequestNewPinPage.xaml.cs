/*
 * Requesting-a-new-PIN page that turns a view-model interaction into opening a confirmation bottom
 * sheet. UpdateBindings binds OpenNewPinConfirmationInteraction to the same-named property of the
 * binding context, and the change callback moves the Requested handler from the old interaction to
 * the new one.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.Mvvm;

namespace MobileApp.Shared.Views.Phone.Cards.Details.Actions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RequestNewPinPage : BaseContentPage
    {
        public static readonly BindableProperty OpenNewPinConfirmationInteractionProperty = BindableProperty.Create(nameof(OpenNewPinConfirmationInteraction), typeof(IInteraction), typeof(RequestNewPinPage), propertyChanged: OnOpenNewPinConfirmationInteractionPropertyChanged);
        public IInteraction OpenNewPinConfirmationInteraction
        {
            get => (IInteraction)GetValue(OpenNewPinConfirmationInteractionProperty);
            set => SetValue(OpenNewPinConfirmationInteractionProperty, value);
        }
        public RequestNewPinPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ContentContainer is the only element handed to the base page to hide behind a bottom
        /// sheet.
        /// </summary>
        protected override IEnumerable<Element> GetElementsToHideBehindBottomSheet()
        {
            return [ContentContainer];
        }

        protected override void UpdateBindings()
        {
            base.UpdateBindings();

            RemoveBinding(OpenNewPinConfirmationInteractionProperty);
            // Source is fixed to the context at this call, so a later context is only picked up
            // when UpdateBindings runs again.
            SetBinding(OpenNewPinConfirmationInteractionProperty, new Binding() { Source = BindingContext, Path = nameof(OpenNewPinConfirmationInteraction) });
        }

        private static void OnOpenNewPinConfirmationInteractionPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is not RequestNewPinPage p)
                return;

            // Detaching from the replaced interaction stops it from still opening the sheet.
            if (oldValue is IInteraction oi)
                oi.Requested -= p.OnOpenNewPinConfirmation;

            if (newValue is IInteraction ni)
                ni.Requested += p.OnOpenNewPinConfirmation;
        }

        private void OnOpenNewPinConfirmation(object sender, EventArgs e)
        {
            // OpenSheet is started on a thread-pool task and not awaited, so whoever raised
            // Requested returns without waiting for the sheet.
            Task.Run(BstNewPinConfirmation.OpenSheet);
        }
    }
}
