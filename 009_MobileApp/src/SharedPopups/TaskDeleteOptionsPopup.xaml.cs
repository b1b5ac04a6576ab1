/*
 * Code-behind for a XAML-defined view compiled at build time, with the CA1416
 * platform-compatibility warning silenced around it.
 */
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'DevicePlatform.Tizen' is unsupported on: 'ios', 'android'
using MobileApp.SharedPopupsViewModels;
using Xamarin.Forms.Xaml;

namespace MobileApp.SharedPopups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TaskDeleteOptionsPopup
    {
        public TaskDeleteOptionsPopup()
        {
            // Creates the elements declared in the XAML part of this partial class, so named
            // elements exist only after this call.
            InitializeComponent();
        }
    }
}
#pragma warning restore CA1416 // This call site is reachable on all platforms. 'DevicePlatform.Tizen' is unsupported on: 'ios', 'android'
