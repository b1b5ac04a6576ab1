/*
 * Phone onboarding page shown for underage users; it builds its XAML-defined layout and names its
 * view model.
 */
using MobileApp.Shared.ViewModels.Onboarding.Aborted;

namespace MobileApp.Shared.Views.Phone.Onboarding.Aborted;

public partial class OnboardingUnderagePage : BaseContentPage
{
	/// <summary>
	/// Returns the shared aborted-onboarding view model's name, not one specific to underage users.
	/// </summary>
	public override string ViewModelName => nameof(OnboardingAbortedViewModel);
	
	public OnboardingUnderagePage()
	{
		InitializeComponent();
	}
}
