/*
 * Loads incidents and exposes them as a bindable list for the incidents page. FetchIncidentData
 * must start on a background thread and awaits IncidentController for the data. It then hands the
 * data to SetupData on the UI thread, which rebuilds the list and raises change notifications.
 * Both the success and failure paths end by hiding the page's progress indicator.
 */
using System;
using MobileApp.Shared.Models;
using MobileApp.Shared.Controllers;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Views;
using MobileApp.Shared.Helpers;
using System.Windows.Input;
using CYVETO.Api.PublicInterface.Models;

namespace MobileApp.Shared.ViewModels
{
    public class IncidentsViewModel : BaseViewModel
    {
        public ICommand ListViewItemSelected { get; set; }
        public ObservableCollection<IncidentModel> _listViewIS = new ObservableCollection<IncidentModel>();
        private bool DataFetched { get; set; } = false;

        public string NoIncidentsText { get; set; } = "No incidents";

        public IncidentsViewModel()
        {
            InitCommands();
        }

        private void InitCommands()
        {
        }

        public ObservableCollection<IncidentModel> ListViewIS
        {
            get { return _listViewIS; }
            set { _listViewIS = value; }
        }

        public bool AnyIncidents { get; set; }
        /// <summary>
        /// Stays false until the first SetupData completes, so the empty-state message is not shown
        /// while loading.
        /// </summary>
        public bool NoIncidents => DataFetched ? !AnyIncidents : false;

        public async void FetchIncidentData(Incidents sender)
        {
            AsyncHelper.AssertIsOnBackgroundThread("FetchIncidentData");

            try
            {
                var incidents = await IncidentController.GetIncidents();

                AsyncHelper.RunAtUI(() => SetupData(sender, incidents));
            }
            catch (Exception ex)
            {
                Logger?.Warn(ex.Message, "Error in FetchIncidentData");
                // On failure the list is left as it was, and only the progress indicator is
                // hidden.
                AsyncHelper.RunAtUI(() => { sender.HideProgressIndicator(); });
            }
        }

        public async void SetupData(Incidents sender, IList<Incident> data)
        {
            AsyncHelper.AssertIsOnUIThread("IncidentsViewModel.SetupData");
            _listViewIS.Clear();
            // A null result leaves the list empty; each incident is marked open when its Status
            // contains "Open" with that exact casing.
            data?.ToList()
                .ForEach(x => _listViewIS.Add(new IncidentModel()
                {
                    Heading = x.Name,
                    BodyText = LayoutHelper.ApplyFontToHtml(x.BodyText),
                    IsOpenState = x.Status.Contains("Open")
                }));
            AnyIncidents = _listViewIS.Any();

            // With no connectivity, the empty-state text explains the likely cause instead.
            if (CommonHelper.HasConnectivity)
            {
                NoIncidentsText = "No incidents";
            }
            else
            {
                NoIncidentsText = "Ooops, no internet";
            }

            // Set before the notifications below so that NoIncidents evaluates against the fetched
            // data.
            DataFetched = true;

            OnPropertyChanged("ListViewIS");
            OnPropertyChanged("AnyIncidents");
            OnPropertyChanged("NoIncidents");
            OnPropertyChanged("NoIncidentsText");
            sender.HideProgressIndicator();
        }
    }
}
