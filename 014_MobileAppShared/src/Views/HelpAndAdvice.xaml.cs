/*
 * Shows the help-and-advice category page, with a view model built from the page's Navigation as
 * its binding context. Each time the page appears, it subscribes to the view model's
 * no-connectivity message, wires the alert label and starts loading categories if none are loaded.
 * Disappearing removes the subscription and the label wiring, so the two methods must stay paired.
 */
using MobileApp.Shared.Constants;
using MobileApp.Shared.CustomControls;
using MobileApp.Shared.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Shared.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HelpAndAdvice : ContentPage
    {
        HelpAndAdviceCategoryGroupViewModel _helpAndAdviceCategoryGroupViewModel;

        public HelpAndAdvice()
        {
           InitializeComponent();

           _helpAndAdviceCategoryGroupViewModel = new HelpAndAdviceCategoryGroupViewModel(Navigation);

           BindingContext = _helpAndAdviceCategoryGroupViewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Subscribed and wired up on each appearance and removed in OnDisappearing, so repeat
            // visits never stack handlers.
            MessagingCenter.Subscribe<HelpAndAdviceCategoryGroupViewModel>(this,
                                                                           MessagingCenterConstants.NoConnectivityException,
                                                                           OnNoConnectivityException);
            alertLabel.ConnectivityAlertWireUp("Ooops - no internet connection!");

            // A return visit reuses the categories already loaded and skips the command.
            if (_helpAndAdviceCategoryGroupViewModel.Items.Count == 0)
            {
                _helpAndAdviceCategoryGroupViewModel.LoadHelpAndAdviceCategoriesCommand.Execute(null);
            }
        }

        protected override void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<HelpAndAdviceCategoryGroupViewModel>(this,
                                                                             MessagingCenterConstants.NoConnectivityException);
            alertLabel.ConnectivityAlertWireDown();

            base.OnDisappearing();
        }

        /// <summary>
        /// MessagingCenter callbacks return void, so this handler is async void and awaits the
        /// alert without blocking the sender.
        /// </summary>
        async void OnNoConnectivityException(HelpAndAdviceCategoryGroupViewModel sender)
        {
            await alertLabel.ShowConnectivityAlert();
        }
    }
}
