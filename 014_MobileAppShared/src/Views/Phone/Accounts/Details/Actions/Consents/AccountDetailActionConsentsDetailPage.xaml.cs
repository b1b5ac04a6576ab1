/*
 * Phone page whose compiled XAML layout is tied by name to the consent view model, and which
 * applies semantic property descriptions each time it appears.
 */
using Microsoft.Maui.Controls;
using System.Runtime.CompilerServices;
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.ViewControls.Common;
using MobileApp.Shared.Converters;
using MobileApp.Shared.ViewModels.Accounts.Details.Actions.Consents;
using MobileApp.Shared.Extensions;
namespace MobileApp.Shared.Views.Phone.Accounts.Details.Actions.Consents
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AccountDetailActionConsentsDetailPage: BaseContentPage
	{

		#region Properties
		/// <summary>
		/// Using nameof keeps this string in step with the view model class if it is renamed.
		/// </summary>
		public override string ViewModelName => nameof(AccountDetailActionConsentViewModel);
		#endregion

		#region Constructor and Destructor
		public AccountDetailActionConsentsDetailPage()
		{
			InitializeComponent();
		}
		#endregion

		#region Overrides
		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Runs after the base handler, on every appearance rather than once at construction.
			this.AddSemanticPropertyDescription();
		}
		#endregion
	}
}
