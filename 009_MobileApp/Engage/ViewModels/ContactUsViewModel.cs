using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValtaTra.Engage.Models;
using Xamarin.Forms;

namespace MobileApp
{
    /// <summary>
    /// The contact page's view model: calls, mails or browses to the company's contact details of
    /// the signed-in configuration, and gives the enquiry types.
    /// </summary>
    public class ContactUsViewModel : BaseViewModel
    {
        public View DescriptionEditor { get; set; }

        ContactUsDetails Company => App.MobileConfiguration.Authenticated?.ContactUsDetails;

        public void Call()
        {
            if (!string.IsNullOrEmpty(Company?.PhoneNumber))
            {
                DependencyService.Get<IDialer>()?.Dial(Company.PhoneNumber);
            }
        }

        public void Email()
        {
            if (!string.IsNullOrEmpty(Company?.Email))
            {
                Device.OpenUri(new Uri("mailto:" + Company.Email));
            }
        }

        public void Browse()
        {
            if (!string.IsNullOrEmpty(Company?.Website))
            {
                Device.OpenUri(new Uri(Company.Website.ToUpperInvariant().StartsWith("HTTP") ? Company.Website : "http://" + Company.Website));
            }
        }

        /// <summary>The lookup's items; with insertNone, led by an empty "required" entry selected until a real one is chosen.</summary>
        public Task<Tuple<List<LookupListItem>, LookupListItem>> GetLookupValues(string lookupCode, LookupListItem selected = null, bool insertNone = false)
        {
            return GetLookupValues(lookupCode, insertNone ? Constants.PickerDefaultItem.Required : null, selected);
        }
    }
}
