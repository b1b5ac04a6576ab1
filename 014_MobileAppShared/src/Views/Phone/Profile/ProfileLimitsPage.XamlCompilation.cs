using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.Authentication;
using MobileApp.Shared.ViewModels.Profile;
using System.Net.Http.Headers;

namespace MobileApp.Shared.Views.Phone.Profile;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ProfileLimitsPage : BaseContentPage
{
}
