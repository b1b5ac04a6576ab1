using CommunityToolkit.Maui.Views;
using MobileApp.Shared.Constants;
using MobileApp.Shared.ViewModels.Profile;
using MobileApp.Shared.Views.Phone.Settings;
using QuaroNo.Mobile.Interfaces;
using NorroTor.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Cms.Models;
using ZalriFen.Frontend.Shared.Modules.Common.GatewayRequestModels;
using ZalriFen.Frontend.Shared.Modules.Settings.Models;
using static MobileApp.Shared.Constants.ApplicationEnum;

namespace MobileApp.Shared.Views.Phone.Profile
{
    public partial class ProfilePersonalDataPage : BaseContentPage
    {
    }
}
