using System.Text.RegularExpressions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileApp.Customize
{
    /// <summary>
    /// A label whose text holds a phone number (alone or beside a name): it is underlined, and a tap
    /// dials the first number in it.
    /// </summary>
    public class PhoneLinkLabel : Label
    {
        private static readonly Regex PhoneNumber = new Regex(@"\+?\d[\d\s\-()]{4,}\d");

        public PhoneLinkLabel()
        {
            TextDecorations = TextDecorations.Underline;
            GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    var match = PhoneNumber.Match(Text ?? string.Empty);
                    if (match.Success)
                        PhoneDialer.Open(match.Value);
                })
            });
        }
    }
}
