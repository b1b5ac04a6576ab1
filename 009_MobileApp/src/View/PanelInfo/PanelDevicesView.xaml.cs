/*
 * Shows a panel's devices as a row of tab-like buttons that swap the detail view shown beneath
 * them. On first appearance it loads the device data on a background task, then on the main thread
 * builds one button for each device name that is present and selects the first by raising its
 * click. The view model's IsAppearing flag is state shared across appearances, so later
 * appearances keep the built buttons instead of reloading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MobileApp.Helpers;
using MobileApp.ViewModel.PanelInfo;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.View.PanelInfo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PanelDevicesView : ContentPage
    {
        private readonly PanelDevicesViewModel _panelDevicesModel;

        /// <summary>
        /// The binding context is set before InitializeComponent, so bindings created by the XAML
        /// resolve against this view model.
        /// </summary>
        public PanelDevicesView(string panelId)
        {
            _panelDevicesModel = new PanelDevicesViewModel(panelId);
            BindingContext = _panelDevicesModel;

            Appearing += OnAppearing;

            InitializeComponent();
        }
        
        protected void OnAppearing(object sender, EventArgs e)
        {
            // IsAppearing becomes true only after a refresh succeeds, so a failed load leaves the
            // next appearance free to try again.
            if (_panelDevicesModel.IsAppearing)
                return;

            UIHelper.ShowLoader();
            
            // The awaited refresh runs off the UI thread, and every control change afterwards is
            // sent back through BeginInvokeOnMainThread.
            Task.Run( async() => 
            {
                try
                {
                    await _panelDevicesModel.RefreshPanelDevicesDataAsync();
                }
                catch (Exception)
                {
                    // The loader is hidden before rethrowing, so a failed refresh does not leave
                    // the loading overlay on screen.
                    Device.BeginInvokeOnMainThread(() => UIHelper.HideLoader());
                    throw;
                }
                _panelDevicesModel.IsAppearing = true;

                Device.BeginInvokeOnMainThread(() => 
                {
                    UIHelper.HideLoader();
                    var headerBtnList = new List<Button>();
                    // Old buttons are removed first, so rebuilding never stacks duplicates in the
                    // header grid.
                    devicesBtnView.Children.Clear();

                    if (!string.IsNullOrEmpty(_panelDevicesModel.LunDeviceName))
                    {
                        var lunDeviceLblBtn = new Button()
                        {
                            Text = _panelDevicesModel.LunDeviceName,
                            CornerRadius = 10,
                            Padding = new Thickness(0d,0d,0d,0d),
                            BackgroundColor = Color.FromHex("#b3b3b3")
                        };

                        lunDeviceLblBtn.Clicked += (s, arg) => 
                        {
                            // Each click first resets every header button to grey with black text,
                            // then marks the clicked one dark with white text, so only one looks
                            // selected.
                            foreach (var color in headerBtnList)
                            {
                                color.TextColor = Color.Black;
                                color.BackgroundColor = Color.FromHex("#b3b3b3");
                            }

                            devicesDataContent.Content = null;
                            devicesDataContent.Content = new PanelLunDeviceInfoView(_panelDevicesModel.LunDevice);
                            (s as Button).TextColor = Color.White;
                            (s as Button).BackgroundColor = Color.FromHex("#373e4a");
                        };

                        Grid.SetRow(lunDeviceLblBtn, 0);
                        Grid.SetColumn(lunDeviceLblBtn, 0);
                        devicesBtnView.Children.Add(lunDeviceLblBtn);

                        headerBtnList.Add(lunDeviceLblBtn);
                    }

                    if (!string.IsNullOrEmpty(_panelDevicesModel.CentralDeviceName))
                    {
                        var centralDeviceLblBtn = new Button()
                        {
                            Text = _panelDevicesModel.CentralDeviceName,
                            CornerRadius = 10,
                            Padding = new Thickness(0d, 0d, 0d, 0d),
                            BackgroundColor = Color.FromHex("#b3b3b3")
                        };

                        centralDeviceLblBtn.Clicked += (s, arg) => 
                        {
                            foreach (var color in headerBtnList)
                            {
                                color.TextColor = Color.Black;
                                color.BackgroundColor = Color.FromHex("#b3b3b3");
                            }

                            devicesDataContent.Content = null;
                            devicesDataContent.Content = new PanelCentralInfoView(_panelDevicesModel.Central);
                            (s as Button).TextColor = Color.White;
                            (s as Button).BackgroundColor = Color.FromHex("#373e4a");
                        };

                        Grid.SetRow(centralDeviceLblBtn, 0);
                        // With a LUN button already added, the list holds one item and this button
                        // goes to column 1; without it, it takes column 0.
                        Grid.SetColumn(centralDeviceLblBtn, headerBtnList.Any() ? 1 : 0);
                        devicesBtnView.Children.Add(centralDeviceLblBtn);

                        headerBtnList.Add(centralDeviceLblBtn);
                    }

                    // Raising the first button's click shows its device details without a tap;
                    // with no device names there are no buttons, so the content area is left
                    // unchanged.
                    if (headerBtnList.Any())
                        ((IButtonController)headerBtnList.First()).SendClicked();
                });
            });
        }
    }
}
