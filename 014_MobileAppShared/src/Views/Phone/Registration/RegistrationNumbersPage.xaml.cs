using MobileApp.Shared.ViewControls.Registration;
using MobileApp.Shared.ViewModels.Registration;

namespace MobileApp.Shared.Views.Phone.Registration;

/// <summary>
/// Represents a view that allows the user to enter a subscription and installation number
/// so that the app can be registered.
/// </summary>
public partial class RegistrationNumbersPage : BaseContentPage
{
    public RegistrationNumbersPage()
	{
		InitializeComponent();
    }

	/// <summary>
	/// This method is called whenever the text is changed in a number entry control.
	/// </summary>
	/// <param name="sender">The number entry control that triggered the event.</param>
	/// <param name="b">The number that was entered.</param>
	public void NumberChanged(object sender, string b)
	{
		// Changes that arrive while no RegistrationNumbersViewModel is bound are ignored.
		if (BindingContext is RegistrationNumbersViewModel)
		{
			var viewModel = BindingContext as RegistrationNumbersViewModel;
			if (sender is RegistrationNumberEntryControl control)
			{
				// Only the exact strings "Subscription" and "Installation" trigger validation; any
				// other FormatType, including null, validates nothing.
				switch (control.FormatType)
				{
					case "Subscription":
						viewModel.ValidateSubscriptionNumber();
						break;
					case "Installation":
						viewModel.ValidateInstallationNumber();
						break;
				}
			}
		}
	}
}
