/*
 * Shows a device's channels as a row of equal-width buttons and swaps in a detail view for
 * whichever channel is tapped. The constructor sets the device as binding context, loads the XAML
 * and then builds the buttons. Each click resets every button to the grey style, replaces the
 * detail content and highlights the clicked button. The first button is clicked in code so the
 * first channel shows at once.
 */
using MobileApp.Model;

using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PanelLunDeviceInfoView : StackLayout
    {

        PanelLunDevice _lunDevice;


        public PanelLunDeviceInfoView(PanelLunDevice lunDevice)
        {
            _lunDevice = lunDevice;
            BindingContext = _lunDevice;
            InitializeComponent();
            // This must follow InitializeComponent, because it uses channelsBtnView and
            // channelsDataContent, which the XAML creates.
            CreateChannelsData();
        }




        private void CreateChannelsData()
        {
            // Clearing first keeps a rebuild from adding to the old columns and buttons.
            channelsBtnView.ColumnDefinitions = new ColumnDefinitionCollection();
            channelsBtnView.Children.Clear();
            int i = 0;
            List<Button> buttonsList = new List<Button>();
            foreach (var item in _lunDevice.DeviceChannels)
            {
                // Every channel gets one star column, so four channels take a quarter of the width
                // each.
                channelsBtnView.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                var button = new Button
                {
                    Text = item.Name,
                    CornerRadius = 10,
                    Padding = new Thickness(0, 0, 0, 0),
                    BackgroundColor = Color.FromHex("#b3b3b3")


                };
                // The handler reads buttonsList when clicked, and by then the list holds every
                // button.
                button.Clicked += (s, arg) =>
                {
                    foreach (var btn in buttonsList)
                    {
                        btn.TextColor = Color.Black;
                        btn.BackgroundColor = Color.FromHex("#b3b3b3");
                    }


                    channelsDataContent.Content = null;
                    channelsDataContent.Content = new PanelChannelInfoView(item);
                    ((Button)s).TextColor = Color.White;
                    ((Button)s).BackgroundColor = Color.FromHex("#373e4a");
                };
                Grid.SetRow(button, 0);
                Grid.SetColumn(button, i);
                channelsBtnView.Children.Add(button);
                buttonsList.Add(button);
                ++i;
            }
            // With no channels, no button is clicked and the detail area stays unchanged.
            if (buttonsList.Any())
            {
                ((IButtonController)buttonsList.First()).SendClicked();
            }

        }
    }
}
