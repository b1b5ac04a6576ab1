/*
 * Backs a contact form for a signed-in customer: names and phone come from UserContext.Current,
 * while title, email, reference and address come from the CustomerDetails passed in. FetchData
 * loads contact reasons from a file cache or the API and hands them to RenderData on the UI
 * thread, which refills ReasonsList. ChatEnabled asks the API whether chat is on and turns the
 * answer into display text. IsModelValid recomputes itself on each read from TellUsAbout and
 * Enquiry.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Models;
using MobileApp.Shared.Views;
using static MobileApp.Shared.Helpers.AsyncHelper;
using Settings = MobileApp.Shared.Settings;
using MobileApp.Shared.Helpers;
using CYVETO.Api.PublicInterface.Models;
using System;
using CYVETO.Api.ApiClient;

namespace MobileApp.Shared.ViewModels
{
    /// <summary>
    /// The base receives the reference number and active schedule from the same details object that
    /// is kept in the details field.
    /// </summary>
    public class ContactUsLoggedInViewModel : SwitchAccountModel
    {
        private bool isModelValid;
        private CustomerDetails details;

        public override string AccountDisplay => UserContext.Current.CustomerDetails.DisplayName;

        public override string Address => UserContext.Current.CustomerDetails?.ActiveSchedule.GetAddress().ToDisplayAddress();

        public bool IsModelValid
        {
            get
            {
                // The model validity is evaluated by parts, so the property will just toggle its truth value
                // if any part yields a different result
                EvaluateIsModelValid();
                return isModelValid;
            }
            set
            {
                // The setter raises PropertyChanged even when the value is unchanged, and
                // EvaluateIsModelValid relies on that to announce a new result.
                isModelValid = value;
                OnPropertyChanged(nameof(IsModelValid));
            }
        }

        public string Title => details.Title;
        /// <summary>
        /// TellUsAbout and Enquiry raise no change notification, so validity only refreshes when
        /// IsModelValid is read or EvaluateIsModelValid is called.
        /// </summary>
        public string TellUsAbout { get; set; }
        public string FirstName => UserContext.Current.CustomerDetails.Forename;
        public string LastName => UserContext.Current.CustomerDetails.Surname;
        public string EmailAddress => details.EmailAddress;
        public string TelephoneNumber => UserContext.Current.CustomerDetails.GetPhoneNumber();
        public string Enquiry { get; set; }
        public string CustomerReferenceNumber => details.ReferenceNumber;
        public string StreetAndNumber => details.ActiveSchedule.AddressLine1();
        public string PostCode => details.ActiveSchedule.AddressPostcode();
        public string IsChatAvailable { get; set; }
        public bool IsValid => true;
        public bool IsNotAuthenticated => false;

        public ObservableCollection<string> _listViewIS = new ObservableCollection<string>();

        public ContactUsLoggedInViewModel(CustomerDetails details) : base(details.ReferenceNumber, details.ActiveSchedule)
        {
            this.details = details;
        }        

        public ObservableCollection<string> ReasonsList {
            get {
                return _listViewIS;
            }
            set {
                _listViewIS = value;
            }
        }

        public async void FetchData(Enquiry sender)
        {
            try
            {
                // A cached entry is accepted within 7 days when online and within 999 days when
                // offline, so offline use tolerates much older reasons.
                var response = FileCacheHelper.Get<Metadata>
                    ("MetadataResponse", CommonHelper.HasConnectivity ? TimeSpan.FromDays(7) : TimeSpan.FromDays(999));
                if (response == null)
                {
                    var client = CommonHelper.GetApiClient();
                    response = await client.Get<Metadata>($"api/v1/Info/Metadata?company={Settings.CompanyNameForApi}");
                    if (response != null)
                    {
                        FileCacheHelper.Set("MetadataResponse", response);
                    }
                }
                // Any exception in this method is swallowed, so on failure ReasonsList keeps its
                // previous contents.
                if (response != null)
                {
                    RunAtUI(() => RenderData(sender, response.ContactUsReasons));
                }
            }
            
            catch (Exception)
            {
            }
        }
        
        public void RenderData(Enquiry sender,IEnumerable<string> details)
        {
            // The same collection instance is cleared and refilled, so bound views see the Clear
            // and Add notifications and keep their binding.
            _listViewIS.Clear();
            foreach(string detail in details)
            {
                _listViewIS.Add(detail);
            }
            // This assigns the instance it already holds, and the setter raises no notification.
            ReasonsList = _listViewIS;
        }

        public async void ChatEnabled()
        {
            try
            {
                var client = CommonHelper.GetApiClient();
                
                    // Any failure is swallowed, leaving IsChatAvailable unchanged.
                    var chat = await client.Get<ChatResponse>($"api/v1/Info/ChatEnabled?company={Settings.CompanyNameForApi}");
            
                        RunAtUI(() => SetupData(chat.Enabled));
            }
            catch (Exception)
            {
            }
        }
        public void SetupData(bool chatresponse)
        {
            if (chatresponse == true)
            {
                IsChatAvailable = "Chat Available";
            }
            else
            {
                IsChatAvailable = "Chat unavailable";
            }
            OnPropertyChanged(nameof(IsChatAvailable));
        }

        public bool EvaluateIsModelValid()
        {
            var previousValue = isModelValid;

            if (!string.IsNullOrWhiteSpace(TellUsAbout) && !string.IsNullOrWhiteSpace(Enquiry))
            {
                isModelValid = true;
            }
            else
            {
                isModelValid = false;
            }

            if (previousValue != isModelValid)
            {
                // Example: the field was false and both strings are filled, so it becomes true.
                // The getter calls this method again, finds no change and returns true. The setter
                // then stores true and raises PropertyChanged, and the recursion stops after one
                // level.
                IsModelValid = IsModelValid;
            }

            return isModelValid;
        }
    }
}
