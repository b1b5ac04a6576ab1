/*
 * Phone page code-behind whose constructor only builds the controls declared in its XAML.
 */
using Microsoft.Maui.Controls.Xaml;

namespace MobileApp.Shared.Views.Phone.Communication;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class CommunicationArticleDetailPage : BaseContentPage
{
    public CommunicationArticleDetailPage()
    {
        InitializeComponent();
    }
}
