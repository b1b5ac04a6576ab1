/*
 * Page that passes the "alreadyCustomerType" navigation query value to its view model and sends
 * back presses to that view model's login command.
 */
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.ViewModels.Onboarding.Aborted;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Enums;

namespace MobileApp.Shared.Views.Phone.Onboarding;

[XamlCompilation(XamlCompilationOptions.Compile)]
[QueryProperty(nameof(AlreadyCustomerType), "alreadyCustomerType")]
public partial class OnboardingAlreadyCustomerPage : BaseContentPage
{
    /// <summary>
    /// Write-only; the value is dropped if the binding context is not this view model yet.
    /// </summary>
    public GetItsMeUserInfoResultCode AlreadyCustomerType
    {
        set
        {
            if (BindingContext is OnboardingAlreadyCustomerViewModel vm)
                vm.AlreadyCustomerType = value;
        }
    }

    public OnboardingAlreadyCustomerPage()
    {
        InitializeComponent();
    }

    protected override bool OnBackButtonPressed()
    {
        if (BindingContext is OnboardingAlreadyCustomerViewModel vm)
            vm.GoToLoginCommand.Execute(null);
        // Returning true blocks default back navigation, even with no matching view model.
        return true;
    }
}
