/*
 * Code-behind for a page with a web view and a button, which sets their screen-reader order and
 * passes web view navigation events to HandleWebViewNavigation.
 */
using CommunityToolkit.Maui.Views;
using MobileApp.Shared.Managers;
using MobileApp.Shared.ViewModels.Accounts.Creation;

namespace MobileApp.Shared.Views.Phone.Accounts.Creation;

public partial class AccountTypeInfoPage : BaseContentPage
{
    public AccountTypeInfoPage()
    {
        InitializeComponent();
        // Screen readers reach the web view before the button.
        SemanticOrder.ViewOrder = [WebView, Button];
    }
    void WebViewNavigating(object sender, WebNavigatingEventArgs e)
    {
        HandleWebViewNavigation(e);
    }
}
