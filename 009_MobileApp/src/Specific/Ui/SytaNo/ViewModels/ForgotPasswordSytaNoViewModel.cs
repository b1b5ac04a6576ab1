/*
 * Carries a single Email string as a plain settable property, with no validation.
 */
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Specific.Ui.SytaNo.ViewModels
{
    public class ForgotPasswordSytaNoViewModel
    {
        public string Email { get; set; }
    }
}
