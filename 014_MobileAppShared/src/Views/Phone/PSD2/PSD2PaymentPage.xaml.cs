/*
 * Payment page that passes an identifier and consent id to its payment view model and lets that
 * view model handle back presses.
 */
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.ViewModels.PSD2;


namespace MobileApp.Shared.Views.Phone.PSD2
{


	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PSD2PaymentPage : BaseContentPage
	{
		public override string ViewModelName { get { return "Psd2PaymentViewModel"; } }


		/// <summary>
		/// Opened by route (LoginManager): the identifier and consent id come as query parameters.
		/// </summary>
		public PSD2PaymentPage() => InitializeComponent();

		public PSD2PaymentPage(string xs2aIdentifier, int consentId)
		{
			InitializeComponent();

			// The arguments are dropped if the binding context isn't a Psd2PaymentViewModel.
			if (BindingContext is Psd2PaymentViewModel viewModel)
			{
				viewModel.PSD2Manager.XS2AIdentifier = xs2aIdentifier;
				viewModel.ConsentId = consentId;
			}
		}

		protected override bool OnBackButtonPressed()
		{
			// Returning false lets the default back navigation go ahead.
			return BindingContext is Psd2PaymentViewModel viewModel && viewModel.OnBackButtonPressed();
		}

	}
}
