using MobileApp.Shared.ViewModels.Onboarding.PersonalData;

namespace MobileApp.Shared.Views.Phone.Onboarding.PersonalData;

public partial class OnboardingItsmeDataPage : BaseContentPage
{
}
