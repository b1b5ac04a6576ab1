/*
 * Code-behind for a XAML page; its constructor only builds the declared layout.
 */
using Microsoft.Maui.Graphics;
using MobileApp.Shared.ViewModels.Profile;
using QuaroNo.Response;
using DrameLix;

namespace MobileApp.Shared.Views.Phone.Profile;

public partial class ProfileBiometricsPage : BaseContentPage
{
    public ProfileBiometricsPage()
    {
        // Creates the controls declared in the page's XAML, so none exist before this call.
        InitializeComponent();
    }
}
