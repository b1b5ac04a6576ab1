/*
 * Backs the contact screens. It loads enquiry reasons and call-us phone details from the file
 * cache, or from the API when the cache misses, and keeps them in static fields shared by every
 * instance. It also reports whether chat is enabled and available, and validates the enquiry form.
 * The loaders are async void, so callers cannot await them. Their results reach bound views
 * through AsyncHelper.RunAtUI and OnPropertyChanged. Exceptions are caught and logged or
 * discarded, never rethrown. ChatAvailable depends on chatEnabled, which ChatEnabledAsync fills
 * in; ChatAvailable awaits that call itself while the value is still unknown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using CYVETO.Api.ApiClient;
using CYVETO.Api.PublicInterface.Models;
using CYVETO.Api.PublicInterface.Models.Enums;
using MobileApp.Shared.Helpers;
using MobileApp.Shared.Models;
using Xamarin.Forms;

namespace MobileApp.Shared.ViewModels
{
    public class ContactUsViewModel : BaseViewModel
    {
        /// <summary>
        /// Static, so it is shared by all instances. Once it is filled from the cache, the API or
        /// the fallback list, GetCallUsData does not load it again for the rest of the process,
        /// even if the collection is empty.
        /// </summary>
        static IEnumerable<ContactInformation> contactInfo;
        /// <summary>
        /// Static and shared by all instances; FetchData renders its ContactUsReasons.
        /// </summary>
        static Metadata metadata;
        /// <summary>
        /// Static; ChatEnabledAsync writes it from the chat-enabled response, whether that response
        /// came from the cache or the API.
        /// </summary>
        public static string ChatEndpoint;
        /// <summary>
        /// Stays null until ChatEnabledAsync succeeds, and ChatAvailable fetches it while it is
        /// null. It is per instance, unlike ChatEndpoint.
        /// </summary>
        public bool? chatEnabled;

        bool isModelValid;
        public bool IsModelValid
        {
            // The getter re-runs validation on every read, so it reflects the form fields even
            // though those auto-properties raise no change notification.
            get
            {
                EvaluateIsModelValid();

                return isModelValid;
            }
            set
            {
                isModelValid = value;
                OnPropertyChanged(nameof(IsModelValid));
            }
        }

        public string TellUsAbout { get; set; }
        
        public string Name { get; set; }
        
        public string EmailAddress { get; set; }
        
        public string TelephoneNumber { get; set; }
        
        public string Enquiry { get; set; }
        
        public string CustomerReferenceNumber { get; set; }
        
        public string StreetAndNumber { get; set; }
        
        public string PostCode { get; set; }
        
        public string IsChatAvailable { get; set; }

        public bool IsValid { get { return true; } }

        public bool IsNotAuthenticated { get { return true; } }

        public string AccountNumberInfoText { 
            get 
            { 
                return "When you call you may need your account number ";
            }
        }

        public string AccountNumber
        {
            get
            {
                // Read from UserContext on every access; no change notification is raised for it
                // here.
                return UserContext.Current.CustomerReference;
            }
        }

        public bool IsAuthenticated
        {
            get
            {
                return UserContext.Current.IsAuthenticated;
            }
        }

        /// <summary>
        /// Both collections are mutated in place by RenderData and SetupCallUsData, so bound views
        /// see the Clear and Add events on the same instance.
        /// </summary>
        public ObservableCollection<string> _listViewIS = new ObservableCollection<string>();
        public ObservableCollection<ContactInformationModel> _listViewCallUsIS = new ObservableCollection<ContactInformationModel>();

        public ContactUsViewModel()
        {
        }

        public ObservableCollection<string> ReasonsList
        {
            get
            {
                return _listViewIS;
            }
            set
            {
                _listViewIS = value;
            }
        }

        public ObservableCollection<ContactInformationModel> ListViewCallUsIS 
        {
            get
            {
                return _listViewCallUsIS;
            }
            set
            {
                _listViewCallUsIS = value;
            }
        }

        public string PhoneNumberInfoText 
        { 
            get;
            set;
        }

        /// <summary>
        /// Fetch the Enquiry Data from the API and cache it locally
        /// </summary>
        public async void FetchData(Views.Enquiry sender)
        {
            try
            {
                // Once the static metadata is set, later calls skip loading and only render the
                // shared reasons into this instance.
                if(ContactUsViewModel.metadata == null)
                {
                    // The cache entry counts as fresh for 7 days when online and 999 days when
                    // offline, so an old copy is still used without connectivity.
                    metadata = FileCacheHelper.Get<Metadata>("MetadataResponse", CommonHelper.HasConnectivity ? TimeSpan.FromDays(7) : TimeSpan.FromDays(999));

                    if (metadata == null)
                    {
                        ApiClient client = CommonHelper.GetApiClient();

                        // Reached only on a cache miss; the result is written to the file cache
                        // only when it is non-null.
                        metadata = await client.Get<Metadata>($"api/v1/Info/Metadata?company={Settings.CompanyNameForApi}");
                        if (metadata != null)
                        {
                            FileCacheHelper.Set<Metadata>("MetadataResponse", metadata);
                        }
                    }

                }

                // If metadata is still null here, reading ContactUsReasons throws; the catch below
                // discards the exception and the reasons list is left unchanged.
                AsyncHelper.RunAtUI(() => RenderData(sender, metadata.ContactUsReasons));
            }
            catch (Exception e) 
            { 
            }
        }

        /// <summary>
        /// Fetch the 'call us' Data from the API and cache it locally
        /// </summary>
        /// <param name="sender">Sender.</param>
        public async void GetCallUsData(Views.ContactUs sender)
        {
            try
            {
                if (contactInfo == null)
                {
                    // The cache lifetime is 30 days when online and 999 days when offline.
                    contactInfo = FileCacheHelper.Get<IEnumerable<ContactInformation>>("ContactUsInfo", CommonHelper.HasConnectivity ? TimeSpan.FromDays(30) : TimeSpan.FromDays(999));
                }

                // The API is called only on a cache miss with connectivity. A miss while offline
                // falls through to the hard-coded list below.
                if (contactInfo == null && CommonHelper.HasConnectivity)
                {
                    try
                    {
                        ApiClient client = CommonHelper.GetApiClient();

                        contactInfo = await client.Get<IEnumerable<ContactInformation>>($"api/v1/Info/ContactInformation?company=" + Settings.CompanyNameForApi.ToString());
                        // An empty result is not written to the file cache, but it still stays in
                        // the static field.
                        if (contactInfo != null && contactInfo.Any())
                        {
                            FileCacheHelper.Set<IEnumerable<ContactInformation>>("ContactUsInfo", contactInfo);
                        }
                    }
                    catch (Exception ex)
                    {
                        // display a dialog

                        AsyncHelper.RunAtUI(() => 
                        {
                            // The alert is marshalled to the UI thread. contactInfo remains null,
                            // so the next call tries the API again.
                            sender.DisplayAlert("Information", "Apologies, unable to fetch the Contact Details right now. Please try again later.", "     OK     ");
                        });
                    }
                }
                else if (contactInfo == null)
                // if no info from API, defualt to hard code
                {
                    // This list is kept only in the static field and never written to the file
                    // cache, so the API is not tried again in this process.
                    contactInfo = new List<ContactInformation>
                    {
                        new ContactInformation
                        {
                            Company = Settings.CompanyNameForApi,
                            Purpose = "Billing & account line",
                            Detail = Settings.CompanyNameForApi == Company.MK ? "0300 555 0101" : "0300 555 0100",
                            Type = ContactType.Phone
                        },
                        new ContactInformation
                        {
                            Company = Settings.CompanyNameForApi,
                            Purpose = "Emergencies",
                            Detail = Settings.CompanyNameForApi == Company.MK ? "0800 555 0102" : "0300 555 0100",
                            Type = ContactType.Phone
                        }
                    };
                }
                // ToList takes a snapshot that is passed to the UI-thread callback.
                if (contactInfo != null && contactInfo.Any())
                {
                    AsyncHelper.RunAtUI(() => SetupCallUsData(sender, contactInfo.ToList()));
                }
            }
            catch (Exception ex) 
            {
                Logger.Warn($"Failed to get contact info {ex.Message}");
            }
        }

        /// <summary>
        /// Set up the "Call us" screen
        /// </summary>
        /// <param name="sender">Contact us</param>
        /// <param name="data">Contact number details from the API</param>
        public async void SetupCallUsData(Views.ContactUs sender, IList<ContactInformation> data)
        {
            // Only entries whose Purpose matches one of these strings exactly are shown; the two
            // fallback entries both match.
            List<string> numbersToDisplay = new List<string>() { "Billing & account line", "Difficulty paying", "Emergencies" };

            // The list is cleared first so that repeated calls replace the rows instead of adding
            // duplicates.
            _listViewCallUsIS.Clear();

            // assign to list view
            data?.Where(x => numbersToDisplay.Contains(x.Purpose)).ToList().ForEach(x => _listViewCallUsIS.Add
                    (new ContactInformationModel 
                        { 
                            Purpose = x.Purpose + (!string.IsNullOrWhiteSpace(x.Availability) ? " (" + x.Availability + ")" : string.Empty),
                            Detail = x.Detail, 
                            Type = x.Type
                        }));
            PhoneNumberInfoText = "Our billing and account line is open Monday to Friday 8am to 6pm and Saturday 8am to 1pm.  03 calls are charged at the same rate as landline numbers starting 01 or 02.";

            // Both notifications are raised explicitly, because neither property's setter raises
            // change notification.
            OnPropertyChanged(nameof(ListViewCallUsIS));
            OnPropertyChanged(nameof(PhoneNumberInfoText));
        }
        
        public void RenderData(Views.Enquiry sender, IEnumerable<string> details)
        {
            // A null details argument would throw in the foreach. Callers on the UI thread have no
            // catch around this.
            _listViewIS.Clear();

            // assign the reasons response to our list
            foreach (var detail in details)
            {
                _listViewIS.Add(detail);
            }
            // The setter raises no notification and assigns the same instance, so bound views rely
            // on the collection's own events.
            ReasonsList = _listViewIS;
        }

        /// <summary>
        /// This calls api to see if chat available
        /// </summary>
        protected internal async void ChatAvailable()
        {
            // The enabled state is awaited, so it is known before it is checked below.
            if (!chatEnabled.HasValue)
                await ChatEnabledAsync();

            try
            {
                var chatAvailable = false;

                // When chatEnabled is false, or still null because ChatEnabledAsync failed, the
                // API is skipped and chat is reported as unavailable.
                if (this.chatEnabled == true)
                {
                    ApiClient client = CommonHelper.GetApiClient();

                    var response = await client.Get<string>($"api/v1/Info/ChatAgentAvailable?company={Settings.CompanyNameForApi}", 10);
                    // bool.Parse throws on null or on text other than true or false. The catch
                    // below logs it, and SetupChatData is not called, so the label keeps its old
                    // value.
                    if (bool.Parse(response))
                        chatAvailable = true;
                }

                // A non-null bool is always passed, so the neutral "Chat" branch of SetupChatData
                // is never reached from here.
                AsyncHelper.RunAtUI(() => SetupChatData(chatAvailable));
            }
            catch (Exception ex)
            {
                Logger?.Error(ex);
            }
        }

        /// <summary>
        /// This calls api to see if chat is enabled
        /// </summary>
        public async void ChatEnabled()
        {
            // Async void wrapper: callers cannot await it, so chatEnabled may still be null when
            // they continue.
            await ChatEnabledAsync();
        }

        private async Task ChatEnabledAsync()
        {
            try
            {
                // Chat avail has 5 minutes cahce (as may be changed by operators) - decided to cache
                var response = FileCacheHelper.Get<ChatResponse>("ChatEnabledResponse", TimeSpan.FromMinutes(5));

                // On a cache miss the API is called, and its response is cached only if it is
                // non-null.
                if (response == null)
                {
                    ApiClient client = CommonHelper.GetApiClient();

                    response = await client.Get<ChatResponse>($"api/v1/Info/ChatEnabled?company={Settings.CompanyNameForApi}");
                    if (response != null)
                    {
                        FileCacheHelper.Set<ChatResponse>("ChatEnabledResponse", response);
                    }
                }

                // A null response throws here. The catch logs it, leaving chatEnabled null and
                // ChatEndpoint unchanged.
                ChatEndpoint = response.Endpoint;
                this.chatEnabled = response.Enabled;
            }
            catch (Exception ex)
            {
                Logger?.Error(ex,"ChatEnabled");
            }
        }

        /// <summary>
        /// Set up the chat details
        /// </summary>
        /// <param name="chatresponse">Chat associated details</param>
        public void SetupChatData(bool? chatresponse)
        {
            // Null gives the neutral "Chat" label, and true or false give available or
            // unavailable.
            if (!chatresponse.HasValue)
            {
                IsChatAvailable = "Chat";
            }
            else
            { 
                if (chatresponse.Value)
                {
                    IsChatAvailable = "Chat available";
                }
                else
                {
                    IsChatAvailable = "Chat unavailable";
                }
            }

            // This check runs last, so being offline overrides whatever result was passed in.
            if (!CommonHelper.HasConnectivity)
            {
                IsChatAvailable = "Chat unavailable";
            }

            OnPropertyChanged(nameof(IsChatAvailable));
        }

        public bool EvaluateIsModelValid()
        {
            var oldIsModelValid = isModelValid;
            // Five fields must be non-blank. TelephoneNumber, CustomerReferenceNumber and
            // StreetAndNumber are not required.
            if (!string.IsNullOrWhiteSpace(TellUsAbout) &&
                !string.IsNullOrWhiteSpace(Enquiry) && 
                !string.IsNullOrWhiteSpace(Name) && 
                !string.IsNullOrWhiteSpace(PostCode) && 
                !string.IsNullOrWhiteSpace(EmailAddress))
            {
                isModelValid = true;
            }
            else
                isModelValid = false;

            // Assigning through the setter raises PropertyChanged. The right-hand getter
            // re-evaluates, finds no change and returns the same value, so this does not recurse.
            // For example: old false, new true, then the getter evaluates to true with no change,
            // and the setter stores true and notifies.
            if (oldIsModelValid != isModelValid)
                IsModelValid = IsModelValid;

            return isModelValid;
        }
    }
}
