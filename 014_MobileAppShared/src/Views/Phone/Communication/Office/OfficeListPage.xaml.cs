using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.ApplicationModel;
using MobileApp.Shared.ViewModels.Communication.Office;

#if ANDROID
using MobileApp.Platforms.Android;
using MobileApp.Platforms.Android.Services.Dialog;
#endif

namespace MobileApp.Shared.Views.Phone.Communication.Office;

/// <summary>
/// OfficeListPage
/// </summary>
public partial class OfficeListPage : BaseContentPage
{
    #region - Contructor -

    public OfficeListPage()
    {
        InitializeComponent();
    }

    #endregion
}
