/*
 * Shows a given message in a popup whose button click dismisses it.
 */
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls.Xaml;

namespace MobileApp.Shared.Views.Phone.Error;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ErrorPopup : Popup
{
    public ErrorPopup(string message)
    {
        InitializeComponent();

        // InitializeComponent must run first, because it creates the Message element that receives
        // the text here.
        Message.Text = message;
    }

    private void OnButtonClicked(object sender, EventArgs e)
    {
        Close();
    }
}
