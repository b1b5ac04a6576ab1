/*
 * Shows the signed-in customer's bill history and lets them download each bill as a PDF. On
 * appearing, the page either fetches the history in the background through its view model, with a
 * spinner showing, or renders history already stored on the active schedule. A tap on a row's
 * download image reads the bill id and reference from that row's labels, asks UserController for a
 * file path and hands it to the platform file downloader. Downloader_OnFileDownloaded then
 * restores the row, re-enables the list and opens the file. The activeIndicator and downloadIcon
 * members carry the tapped row's controls from the tap handler to that completion handler.
 */
using MobileApp.Shared.Common.Helpers;
using MobileApp.Shared.Controllers;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Helpers;
using MobileApp.Shared.Models;
using MobileApp.Shared.PlatformSpecific.Interfaces;
using MobileApp.Shared.ViewModels;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace MobileApp.Shared.Views
{
    [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyBills : ContentPage
    {
        /// <summary>
        /// Spinner of the row whose download is in progress, kept so the completion handler can
        /// stop it.
        /// </summary>
        private ActivityIndicator activeIndicator;

        public MyBills()
        {
            InitializeComponent();
            // Setting ViewModel stores the instance in BindingContext, so the XAML bindings see
            // it.
            ViewModel = new MyBillsViewModel(UserContext.Current.CustomerDetails);
        }

        public MyBillsViewModel ViewModel
        {
            // Yields null if BindingContext holds an object of another type.
            get => BindingContext as MyBillsViewModel;
            set => BindingContext = value;
        }

        protected override void OnAppearing()
        {

            base.OnAppearing();
            LogHelper.Logger?.Info($"{Title}.OnAppearing");

            // While the session is resuming, neither a fetch nor a render happens, so the page
            // keeps what it already showed.
            if (!SessionContext.Current.IsResuming)
            {
                // BillHistoryFetched works as a cache flag. The first visit fetches off the UI
                // thread behind the spinner, and later visits render the stored BillingHistory
                // without a new fetch.
                if (!UserContext.Current.CustomerDetails.ActiveSchedule.BillHistoryFetched)
                {
                    activityInd.Show();
                    AsyncHelper.RunInBackground(() => ViewModel.FetchData(this));
                }
                else
                {
                    AsyncHelper.RunAtUI(() => ViewModel.RenderData(this, UserContext.Current.CustomerDetails.ActiveSchedule.BillingHistory));
                }
            }
        }

        internal void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            // Runs the full appearing logic again, including base.OnAppearing and the log line.
            OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Removing a handler that was never attached has no effect, so this is harmless when
            // no subscription exists.
            Connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;
        }

        private void OnDataFetched(string data)
        {

        }

        public void HideProgressIndicator()
        {
            activityInd.Hide();
        }



        private async void Download_Tapped(object sender, EventArgs e)
        {

            IFileDownloader downloader = DependencyService.Get<IFileDownloader>();

            bool permission = true;
            // The list stays disabled while a download is set up, so a second tap cannot start
            // another one. It is re-enabled on missing permission, on an empty path, or when the
            // download completes.
            billsList.IsEnabled = false;

            if (Settings.IsAndroid && downloader != null)
            {
                if (!downloader.HasWriteExternalStoragePermission())
                {
                    permission = false;
                    billsList.IsEnabled = true;
                    downloader.RequestWriteExternalStoragePermission();
                }
            }



            // When Android storage permission has to be requested, the tap does nothing further;
            // the user must tap again after granting.
            if (permission)
            {

                // Depends on the row layout: the image's grandparent must be a Grid whose last
                // child label holds the PDF id and whose first child label holds the bill
                // reference. Any other layout makes these casts throw.
                string billPDFId = ((Label) ((Grid) ((Image) sender).Parent.Parent).Children.Last()).Text;
                string billRef = ((Label) ((Grid) ((Image) sender).Parent.Parent).Children.First()).Text;

                // The spinner, if any, is a sibling of the image in the same StackLayout.
                ActivityIndicator tempAI = ((StackLayout)((Image) sender).Parent).Children
                    .FirstOrDefault(x => x is ActivityIndicator) as ActivityIndicator;

                if (tempAI != null)
                    tempAI.Show();

                activeIndicator = tempAI;

                // Remembered so the completion handler can show the icon again.
                downloadIcon = (Image) sender;
                downloadIcon.IsVisible = false;

                try
                {
                    // Removing before adding keeps exactly one subscription on the shared
                    // downloader instance across repeated taps.
                    downloader.OnFileDownloaded -= Downloader_OnFileDownloaded;
                    downloader.OnFileDownloaded += Downloader_OnFileDownloaded;

                    // GetBillPDF runs on the thread pool, and the await resumes on the UI thread
                    // before the controls are touched.
                    string BillPDFPath =
                        await Task.Run(() => UserController.GetBillPDF(billPDFId, UserContext.Current.CustomerDetails.ActiveSchedule.ContractId));
                    // An empty or whitespace path means no file exists, so the row is restored and
                    // an alert is shown.
                    if (string.IsNullOrWhiteSpace(BillPDFPath) || string.IsNullOrEmpty(BillPDFPath))
                    {
                        if (tempAI != null)
                        {
                            tempAI.IsRunning = false;
                            tempAI.IsVisible = false;
                        }
                        downloadIcon.IsVisible = true;
                        downloadIcon = null;
                        billsList.IsEnabled = true;
                        DisplayAlert("Error", "File not available for download", "OK");
                        return;
                    }
                    // Saves the file as the bill reference plus ".pdf", passing the API access
                    // token. Completion arrives through OnFileDownloaded.
                    downloader.DownloadFile(BillPDFPath, "CYVETODownloads", billRef + ".pdf", SessionContext.Current.ApiAccessToken);
                    Analytics.TrackEvent("Bill viewed");
                }
                catch (Exception exception)
                {
                    Crashes.TrackError(exception);
                    DisplayAlert("Information", "Apologies, unable to download the Bill right now. Please try again later.", "     OK     ");
                    // Pushes a fresh MyBills page on top of this one, which stays in the
                    // navigation stack.
                    Navigation.PushAsync(new MyBills());
                }
            }
        }

        private Image downloadIcon { get; set; }

        public async void ShowData(bool showListView)
        {
            // A failed API call offers a retry by pushing a fresh page in place of this one, or
            // returns to the root page on cancel.
            if (!ViewModel.APIStatus)
            {
                // Returns true for Retry, the accept button, and false for Cancel.
                bool response = await DisplayAlert("Information", "Apologies, unable to fetch the Bill History Details right now. Please try again later.", "     Retry     ", "     Cancel     ");
                if (response)
                {
                    // Blocks the UI thread for one second before the new page is pushed.
                    Thread.Sleep(1000);
                    await Navigation.PushAsync(new MyBills());
                    // Removing this page after the push leaves only the fresh copy on the stack.
                    Navigation.RemovePage(this);
                }
                else if (!response)
                {
                    await Navigation.PopToRootAsync();
                }
            }
            else
            {
                // The list and the no-data text are always shown opposite to each other.
                billsList.IsVisible = showListView;
                NoDataText.IsVisible = !showListView;
            }
        }

        private void Downloader_OnFileDownloaded(object sender, DownloadEventArgs e)
        {
            activeIndicator.IsRunning = false;
            activeIndicator.IsVisible = false;
            billsList.IsEnabled = true;

            if (e.PathToFile != null && e.ShowDocument)
            {
                IDocumentView documentViewer= DependencyService.Get<IDocumentView>();
                if (documentViewer != null)
                {
                    documentViewer.DocumentView(e.PathToFile, "Your bill");
                }
                else
                {
                    Navigation.PushAsync(new FullPageBrowser("file://" + e.PathToFile, "Bill PDF"));
                }
                
            }

            // The icon is cleared after being shown again, so a later completion does not act on a
            // stale row.
            if (downloadIcon != null)
            {
                downloadIcon.IsVisible = true;
                downloadIcon = null;
            }
        }

        private void BillsList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem below raises ItemSelected again with null, and this return
            // ends that second call.
            if (e.SelectedItem == null)
            {
                return;
            }
            ((ListView)sender).SelectedItem = null;
        }
    }
}
