/*
 * Shows a popup that fetches a panel's event list in the background and acts as its own binding
 * context. While loading, IsLoading changes on the main thread. The event collection is then
 * replaced, and change notices refresh the list and the status text. Picking an event sends its
 * time of day and the stored field name through MessagingCenter, then closes the popup.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using MobileApp.Helpers;
using MobileApp.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileApp.Resources;

namespace MobileApp.View.PanelInfo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PanelEventsPopupView : PopupPage
    {
        private string _panelId;
        private string _fieldName;
        private bool _isLoading;
        /// <summary>
        /// The collection is replaced outright after loading rather than filled item by item, so
        /// bindings only see the new list through the Events notice raised at the end of loading.
        /// </summary>
        private ObservableCollection<PanelEvent> _events = new ObservableCollection<PanelEvent>();

        public PanelEventsPopupView(string panelId, string fieldName)
        {
            InitializeComponent();
            BindingContext = this;
            _panelId = panelId;
            _fieldName = fieldName;

            // The load is not awaited, so the constructor returns at once and the page shows the
            // loading text until the result arrives.
            Task.Run(async () =>
            {
                await LoadPanelEventsDataAsync();
            });
        }

        public ObservableCollection<PanelEvent> Events => _events;

        public bool EventsIsFill => Events != null && Events.Count > 0;

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
                // LoadingText is derived from IsLoading, so its change is announced here too; once
                // loading ends it switches to the not-found text.
                OnPropertyChanged("LoadingText");
            }
        }

        public string LoadingText => !IsLoading ? AppResource.EventsNotFound : AppResource.Loading;

        public ICommand CloseCommand =>
            new Command(async () =>
            {
                await PopupNavigation.Instance.RemovePageAsync(this);
            });
        
        public PanelEvent EventItem
        {
            // The getter always returns null, so no item stays selected and each pick reaches the
            // setter like a tap handler.
            get => null;
            set
            {
                // Only the time of day of the picked event is sent, paired with the field name
                // given at construction.
                MessagingCenter.Send(new RequestPopupWorkTime()
                {
                    FiledName = _fieldName,
                    Time = value.EventTime.TimeOfDay
                }, "RequestDetailsPopUpData");

                var _context = this;
                Task.Run(async () =>
                {
                    await PopupNavigation.Instance.RemovePageAsync(_context);
                });
            }
        }

        private async Task LoadPanelEventsDataAsync()
        {
            // This method runs on a pool thread from Task.Run, so bound properties are changed
            // through the main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                IsLoading = true;
            });

            _events = await APIHelper.GetPanelInfo<PanelEvent>(_panelId, "get_panel_events");

            Device.BeginInvokeOnMainThread(() =>
            {
                IsLoading = false;
                // Events and EventsIsFill are computed from _events, so each needs an explicit
                // notice after the field is swapped.
                OnPropertyChanged(nameof(Events));
                OnPropertyChanged(nameof(EventsIsFill));
            });
        }
    }
}
