/*
 * StackLayout built from XAML markup that displays one DeviceChannels object, which it keeps and
 * sets as the binding source.
 */
using System.CodeDom.Compiler;
using Xamarin.Forms.Xaml;

using Xamarin.Forms;
using MobileApp.Model;

namespace MobileApp.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PanelChannelInfoView : StackLayout
    {
        private DeviceChannels _channel;
        public PanelChannelInfoView(DeviceChannels channel)
        {
            _channel = channel;
            // Set before InitializeComponent, so the child views it creates inherit the channel.
            BindingContext = _channel;
            InitializeComponent();
        }
    }
}
