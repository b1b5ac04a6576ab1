/*
 * Builds the profile limits page in code: a grid lays a centered activity indicator over a
 * scrolling stack of daily-limit sections. Section visibility and label text bind to properties
 * under ProfileManager.DailyLimits on the page's binding context, and the indicator runs while
 * IsFetchingLimits is true.
 */
using MobileApp.Shared.Controls;
using MobileApp.Shared.ViewModels.Profile;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;


namespace MobileApp.Shared.Views.Phone.Profile;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ProfileLimitsPage : BaseContentPage
{
	/// <summary>
	/// Shared binding path prefix; for example, appending ".GeneralDailyLimitMobile" gives
	/// "ProfileManager.DailyLimits.GeneralDailyLimitMobile".
	/// </summary>
	private const string DailyLimitsPath = nameof(ProfileLimitsViewModel.ProfileManager) + ".DailyLimits";

	public ProfileLimitsPage()
	{
		Content = BuildContent();
	}

	private View BuildContent()
	{
		var onlineLimitSection = new VerticalStackLayout();
		onlineLimitSection.SetBinding(VisualElement.IsVisibleProperty, DailyLimitsPath + ".IsDailyLimitOnlineVisible", BindingMode.TwoWay);

		var temporaryOnlineLimitSection = new VerticalStackLayout();
		temporaryOnlineLimitSection.SetBinding(VisualElement.IsVisibleProperty, DailyLimitsPath + ".IsTemporaryDailyLimitOnlineVisible", BindingMode.TwoWay);

		var mobileLimitLabel = new Label();
		mobileLimitLabel.SetBinding(Label.TextProperty, DailyLimitsPath + ".GeneralDailyLimitMobile");

		var mobileLimitSection = new VerticalStackLayout { mobileLimitLabel };
		mobileLimitSection.SetBinding(VisualElement.IsVisibleProperty, DailyLimitsPath + ".GeneralIsDailyLimitMobileVisible");

		var mobileRemainingLabel = new Label();
		mobileRemainingLabel.SetBinding(Label.TextProperty, DailyLimitsPath + ".GeneralDailyLimitMobileRemaining");

		var mobileRemainingSection = new VerticalStackLayout { mobileRemainingLabel };
		// This binds to the same property as the mobile limit section, so the limit and its
		// remaining amount show and hide together.
		mobileRemainingSection.SetBinding(VisualElement.IsVisibleProperty, DailyLimitsPath + ".GeneralIsDailyLimitMobileVisible");

		var limitsLayout = new VerticalStackLayout
		{
			onlineLimitSection,
			temporaryOnlineLimitSection,
			mobileLimitSection,
			mobileRemainingSection
		};

		var busyIndicator = new ActivityIndicator
		{
			HorizontalOptions = LayoutOptions.Center,
			VerticalOptions = LayoutOptions.Center
		};
		busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(ProfileLimitsViewModel.IsFetchingLimits), BindingMode.TwoWay);

		// A grid with no row or column definitions puts both children in one cell, so the
		// indicator draws on top of the scroll view.
		return new Grid
		{
			new ScrollView { Content = limitsLayout },
			busyIndicator
		};
	}
}
