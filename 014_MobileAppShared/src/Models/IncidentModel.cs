/*
 * Bindable display data for an incident. Open incidents take the dark and light warning colours
 * from Settings.Colours; other incidents use PrimaryActionBackground for both.
 */
using System;
using Xamarin.Forms;

namespace MobileApp.Shared.Models
{
    public class IncidentModel : BindableObject
    {
        public string Heading { get; set; }
        public string BodyText { get; set; }

        public Boolean IsEnabled { get; set; } = true;
        public Boolean IsOpenState { get; set; } = true;

        public string BackColour { get { return IsOpenState ? Settings.Colours.WarningDark : Settings.Colours.PrimaryActionBackground; } }
        public string BackColourLight { get { return IsOpenState ? Settings.Colours.WarningLight : Settings.Colours.PrimaryActionBackground; } }
    }
}
