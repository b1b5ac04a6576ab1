/*
 * Shows one request's details: the constructor binds a fresh view model and sets item templates
 * for two lists, and each time the page appears it loads the request's data and then its templates
 * off the UI thread.
 */
using MobileApp.Model;
using MobileApp.ViewModel;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RequestDetailsView : ContentPage
    {
        private RequestDetailsViewModel _rDetailsViewModel;
        Request _request;
        public RequestDetailsView(Request request)
        {
            _request = request;
            _rDetailsViewModel = new RequestDetailsViewModel();
            BindingContext = _rDetailsViewModel;
            this.Appearing += OnAppearing;
            InitializeComponent ();
            ProblemsList.ItemTemplate = CreateProblemTemplate();
            WorkDoneList.ItemTemplate = new DataTemplate(() => new u { parentValues = new object[] { this } }.LoadDataTemplate());
        }

        protected void OnAppearing(object sender, EventArgs e)
        {
            // Templates start loading only after the data load task completes, so the two loads
            // never overlap.
            Task.Run(async () =>
            {
                await _rDetailsViewModel.LoadRequestDataAsync(_request.RequestId);
            }).ContinueWith(async (prevTask) => { await _rDetailsViewModel.LoadRequestTemplatesAsync(); });
        }
    }
}
