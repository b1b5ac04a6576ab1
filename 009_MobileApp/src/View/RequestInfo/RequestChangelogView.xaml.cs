/*
 * Shows a request's change log: the constructor binds a view model for the given request id, and
 * when the page appears it loads the data on a background task behind a loader, until one load has
 * succeeded.
 */
using System;
using System.Threading.Tasks;
using MobileApp.Helpers;
using MobileApp.ViewModel.Requests;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.View.RequestInfo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RequestChangelogView : ContentPage
    {
        private RequestChangelogViewModel _requestChangelogViewModel;
        
        public RequestChangelogView(long requestId)
        {
            _requestChangelogViewModel = new RequestChangelogViewModel(requestId);
            BindingContext = _requestChangelogViewModel;
            Appearing += OnAppearing;
            
            InitializeComponent();
        }

        protected void OnAppearing(object sender, EventArgs e)
        {
            // The flag is set only after a refresh finishes without throwing, so a failed load is
            // retried on the next appearance.
            if (_requestChangelogViewModel.IsAppearing)
            {
                return;
            }

            // Retrieve Request Data
            UIHelper.ShowLoader();
            Task.Run(async () =>
            {
                try
                {
                    await _requestChangelogViewModel.RefreshRequestChangelogDataAsync();
                    _requestChangelogViewModel.IsAppearing = true;
                }
                finally
                {
                    // This runs on a thread-pool thread, so hiding the loader is marshalled to the
                    // main thread, and the finally block hides it even when the refresh throws.
                    Device.BeginInvokeOnMainThread(() => { UIHelper.HideLoader(); });
                }
            });
        }
    }
}
