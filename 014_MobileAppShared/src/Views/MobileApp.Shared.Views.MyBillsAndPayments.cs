/*
 * A page that lets a customer reach bill, payment and direct debit screens, each pushed onto the
 * navigation stack by a button command. The constructor creates a view model from the current
 * customer's details and sets it as the binding context. When the active schedule reports bill
 * history not yet fetched, the constructor starts a background fetch. Each time the page appears,
 * the view model refreshes its next payment information.
 */
namespace MobileApp.Shared.Views {
    using System.CodeDom.Compiler;
    using System.Threading.Tasks;
    using Microsoft.AppCenter.Analytics;
    using Microsoft.AppCenter.Crashes;
    using MobileApp.Shared.Common.Helpers;
    using MobileApp.Shared.Controllers;
    using MobileApp.Shared.CustomControls;
    using MobileApp.Shared.Models;
    using MobileApp.Shared.ValueConverters;
    using MobileApp.Shared.ViewModels;
    using static MobileApp.Shared.Controllers.UserController;
    using Newtonsoft.Json;
    using CYVETO.Api.ApiClient;
    using CYVETO.Api.PublicInterface.Models;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using MobileApp.Shared.Common;
    using Xamarin.Forms.Internals;
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class MyBillsAndPayments : global::Xamarin.Forms.ContentPage {
        
        public MyBillsAndPayments() {
            this.InitializeComponent();
            // Assigning through ViewModel sets BindingContext, so bindings declared in the markup
            // resolve against this view model.
            ViewModel = new MyBillsPaymentsViewModel(UserContext.Current.CustomerDetails);
            
            // Direct debit events
            MyDirectDebit.Command = new Command(() => Navigation.PushAsync(new SetupADirectDebit()));
            // Both direct debit controls open the same setup page.
            SetupDirectDebit.Command = new Command(() => Navigation.PushAsync(new SetupADirectDebit()));
            
            // Other events
            MyBills.Command = new Command(() => Navigation.PushAsync(new MyBills()));
            MakePayment.Command = new Command(() => Navigation.PushAsync(new FullPageBrowser(FullPageBrowserViewType.MakePayment)));
            PaymentHistory.Command = new Command(() => Navigation.PushAsync(new PaymentHistory()));
            
            // Call api in background to fill in bill history
            if (!UserContext.Current.CustomerDetails.ActiveSchedule.BillHistoryFetched)
            {
                try
                {
                    // The task is started but not awaited, so the constructor returns without
                    // waiting for the bill history.
                    Task.Run(() => GetBillHistory());
                }
                catch (NoConnectivityException)
                {
                }
            }
        }
        
        protected override void OnAppearing()
        {
            LogHelper.Logger?.Info("MyBillsAndPayments.OnAppearing");
            base.OnAppearing();
            // Runs on every appearance, including returns from pages pushed by the commands above,
            // so shown payment details are refreshed after navigating back.
            ViewModel.RefreshNextPaymentInfo();
        }
        
        public MyBillsPaymentsViewModel ViewModel
        {
            // Yields null if BindingContext holds another type.
            get => BindingContext as MyBillsPaymentsViewModel;
            set => BindingContext = value;
        }
    }
}
