/*
 * Gives the profile limits page a parameterless constructor that only initializes its declared
 * components.
 */
using MobileApp.Shared.ViewModels;
using MobileApp.Shared.ViewModels.Profile;

namespace MobileApp.Shared.Views.Phone.Profile;

public partial class ProfileLimitsPage : BaseContentPage
{
    public ProfileLimitsPage()
    {
        InitializeComponent();
    }
}
