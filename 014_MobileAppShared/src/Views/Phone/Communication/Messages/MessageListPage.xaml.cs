/*
 * Phone message list page whose constructor only loads its XAML layout.
 */
using MobileApp.Shared.ViewModels.Communication.Messages;

namespace MobileApp.Shared.Views.Phone.Communication.Messages;

public partial class MessageListPage : BaseContentPage
{
    public MessageListPage()
    {
        // Creates the controls declared in the matching XAML markup.
        InitializeComponent();
    }
}
