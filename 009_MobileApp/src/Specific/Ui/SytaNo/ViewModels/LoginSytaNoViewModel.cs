/*
 * Carries Email and Password strings as plain settable properties, with no validation or other
 * behavior.
 */
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Specific.Ui.SytaNo.ViewModels
{
    public class LoginSytaNoViewModel
    {
        public string Email { get; set; }
        public string Password { get; set; }
    }
}
