/*
 * Shows a text message in a popup, and the popup closes itself when its button is clicked.
 */
using CommunityToolkit.Maui.Views;

namespace MobileApp.Shared.Views.Phone.Error;

public partial class ErrorPopup : Popup
{
    public ErrorPopup(string message)
    {
        InitializeComponent();
        Message.Text = message;
    }

    private void OnButtonClicked(object sender, EventArgs e)
    {
        Close();
    }
}
