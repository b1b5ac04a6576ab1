/*
 * Code-behind for a page that loads its XAML and overrides two base page hooks: which content to
 * hide behind a bottom sheet, and opening the deletion confirmation sheet.
 */
namespace MobileApp.Shared.Views.Phone.Transfer.StoredTransfer;

using MobileApp.Shared.ViewModels.Transfer.StoredTransfer;
using MobileApp.Shared.Models.Transfer.StoredTransfer;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;

public partial class TransfersWaitingForSignaturePage : BaseContentPage
{
	/// <summary>
	/// Initializes a new instance of the <see cref="TransfersWaitingForSignaturePage"/> class.
	/// </summary>
	public TransfersWaitingForSignaturePage()
	{
		// Builds the XAML elements, including ContentContainer and BstConfirmDeletion, which the
		// overrides below depend on.
		this.InitializeComponent();
	}

	protected override IEnumerable<Element> GetElementsToHideBehindBottomSheet()
	{
		// Only the content container is returned, in a new array on each call.
		return new[] { this.ContentContainer };
	}

	protected override async Task OpenConfirmationBottomSheet()
	{
		// The task completes only once the deletion sheet's open call finishes.
		await this.BstConfirmDeletion.OpenSheet();
	}
}
