/*
 * Code-behind for an onboarding office page marked obsolete, so each use of the type raises a
 * compiler warning; its constructor only loads the XAML layout.
 */
using System;
using MobileApp.Shared.ViewModels.Onboarding.Office;

namespace MobileApp.Shared.Views.Phone.Onboarding.Office;

/// <summary>
/// To be replaced by OnboardingOfficeSelectionPage
/// </summary>
[Obsolete("To be replaced by OnboardingOfficeSelectionPage")]
public partial class OnboardingTemporaryOfficeSelectionPage : BaseContentPage
{
	public OnboardingTemporaryOfficeSelectionPage()
	{
		// Builds the controls declared in this page's XAML markup.
		InitializeComponent();
	}
}
