/*
 * Keeps a text value on the compiled XAML receiving page in a private backing field.
 */
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.ViewModels.Receiving;

namespace MobileApp.Shared.Views.Phone.Receiving;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ReceiveQrPage : BaseContentPage
{
    private string _statement;

    /// <summary>
    /// The setter only stores the value and raises no change notification.
    /// </summary>
    public string Statement { get => _statement; set => _statement = value; }
}
