/*
 * Page code-behind that hides ContentContainer behind bottom sheets and opens the
 * BstConfirmDeletion sheet when the base page requests confirmation.
 */
using MobileApp.Shared.Localization;
using MobileApp.Shared.ViewControls.Common;
using MobileApp.Shared.ViewModels.Transfer.StoredTransfer;

namespace MobileApp.Shared.Views.Phone.Transfer.StoredTransfer;

public partial class TransfersToExecutePage : BaseContentPage
{
    public TransfersToExecutePage()
    {
        InitializeComponent();
    }
    
    protected override IEnumerable<Element> GetElementsToHideBehindBottomSheet() => [ContentContainer];
    
    protected override async Task OpenConfirmationBottomSheet()
    {
        // Awaited, so the returned task completes only after OpenSheet finishes.
        await BstConfirmDeletion.OpenSheet();
    }
}
