/*
 * Phone page shown after onboarding is cancelled, built from compiled XAML on top of
 * BaseContentPage.
 */
using CommunityToolkit.Mvvm.Input;
using LocalizationResourceManager.Maui;
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.ViewControls.Common;
using MobileApp.Shared.ViewModels.Onboarding.Aborted;
namespace MobileApp.Shared.Views.Phone.Onboarding.Aborted
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OnboardingCancelledPage : BaseContentPage
    {
        /// <summary>
        /// A string, not a type reference, so renaming the view model class won't update it.
        /// </summary>
        public override string ViewModelName => "OnboardingAbortedViewModel";

        public OnboardingCancelledPage()
        {
            InitializeComponent();
        }
    }
}
