/*
 * Confirmation popup: the confirm button closes it with a result of true, and the cancel button
 * closes it with no result.
 */
using CommunityToolkit.Maui.Views;

namespace MobileApp.Shared.Views.Phone.Communication.Documents;

public partial class CancelDocumentConfirmationModal : Popup
{
    public CancelDocumentConfirmationModal()
    {
        InitializeComponent();
    }

    private void OnButtonClicked(object sender, EventArgs e)
    {
        Close(true);
    }
    
    private void OnCancelClicked(object sender, EventArgs e)
    {
        // Closing without a value gives any awaiting caller null, not false.
        Close();
    }
}
