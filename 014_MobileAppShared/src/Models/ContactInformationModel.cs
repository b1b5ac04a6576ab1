/*
 * Bindable holder for one contact entry, pairing purpose and detail text with its contact type and
 * company.
 */
using System;
using CYVETO.Api.PublicInterface.Models.Enums;
using Xamarin.Forms;

namespace MobileApp.Shared.Models
{
    public class ContactInformationModel: BindableObject
    {
        public string Purpose { get; set; }
        public ContactType Type { get; set; }
        public string Detail { get; set; }
        public Company Company { get; set; }
    }
}
