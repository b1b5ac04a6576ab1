/*
 * Code-behind page that builds its own RequestsViewModel as binding context and refreshes the
 * request list each time the page appears.
 */
using MobileApp.ViewModel;
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RequestsView : ContentPage
    {
        private RequestsViewModel requestModel;

        public RequestsView()
        {
            requestModel = new RequestsViewModel();
            BindingContext = requestModel;

            Appearing += OnAppearing;

            InitializeComponent();
        }

        protected void OnAppearing(object sender, EventArgs e)
        {
            // The refresh runs on a thread-pool task that the handler does not await, so the
            // handler returns before the list finishes updating.
            Task.Run(async () =>
            {
                await requestModel.RefreshRequestsList();
            });
        }
    }
}
