/*
 * Phone page for one message that tells its base page which container to hide behind bottom
 * sheets, opens the deletion confirmation sheet, and hands web view navigation to the base
 * handler.
 */
using MobileApp.Shared.ViewModels.Communication.Messages;

namespace MobileApp.Shared.Views.Phone.Communication.Messages;

public partial class MessageDetailPage : BaseContentPage
{
  public MessageDetailPage()
  {
    // Must run first, since it builds the XAML and assigns the named elements the other members
    // use.
    InitializeComponent();
  }

  protected override IEnumerable<Element> GetElementsToHideBehindBottomSheet()
  {
    return [ContentContainer];
  }

  protected override async Task OpenConfirmationBottomSheet()
  {
    await BstConfirmDeletion.OpenSheet();
  }

  void WebViewNavigating(object sender, WebNavigatingEventArgs e)
  {
    HandleWebViewNavigation(e);
  }
}
