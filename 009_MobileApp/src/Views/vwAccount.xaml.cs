/*
 * Builds the account page in code: a logo, a version label, a helpdesk mail link and a logout
 * button, plus a link that opens a device-properties popup, shown only when DeviceID.IsTestFlight
 * is set. The popup hosts the API URL editor and the geo-restriction toggle. Their controls are
 * fields created once in the constructor, so every opening of the popup shows the same instances
 * and their current state. The URL editor writes to APPPROPERTIES.apiUrl and SecureStorage only
 * when Save is pressed, while the preset buttons just fill the entry.
 */
using MobileApp.Services;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Rg.Plugins.Popup.Extensions;

namespace MobileApp.Views
{
    public class vwAccount : TemplateContentPage
    {
        /// <summary>
        /// These are fields rather than locals so the handlers and the popup can share them.
        /// Handlers attached before saveBtn is assigned still work, because they read saveBtn only
        /// when clicked, after the constructor has finished.
        /// </summary>
        private Label apiText;
        private Entry APIURL;
        private Button btn1;
        private Button btn2;
        private Button btn3;
        private Button saveBtn;

        public vwAccount()
        {
            // The page's Content, set at the end of the constructor, is displayed through the
            // TemplateMain control template.
            ControlTemplate = new ControlTemplate(typeof(TemplateMain));

            StackLayout master = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 5,
                WidthRequest = Helpers.WidthPercent(80, 400)
            };

            #region  HELPDESK
            Button helpEmail = new Button
            {
                Text = "helpdesk@support.example",
                Style = (Style)Xamarin.Forms.Application.Current.Resources["btnLink"],
                Command = new Command(() =>
                {
                    // A mailto URI makes the platform open its mail composer addressed to the
                    // helpdesk.
                    Device.OpenUri(new Uri("mailto:helpdesk@support.example"));

                })
            };
            #endregion

            #region LOG OUT
            Button btnLogout = new Button
            {
                Margin = new Thickness(0, 15),
                Text = "LOGOUT",
                Command = new Command(() =>
                {
                    // Navigation and the reload flag happen only when Auth.Logout returns true; on
                    // false the page stays as it is and shows no message.
                    if (Auth.Logout())
                    {
                        Navigation.PushModalAsync(new vwLogin());
                        HttpRequest.IsReload = true;
                    }
                })
            };
            #endregion     

            #region DISABLE GEO
            Button enableGeoFence = new Button
            {
                Text = "Disable Geo Restriction",
                FontSize = 10
            };

            // Each click flips the static flag and relabels the button with its new state. From
            // the default true, one click gives false and "Enable Geo Restriction", and a second
            // click restores "Disable Geo Restriction".
            enableGeoFence.Clicked += (sender, e) =>
            {
                DeviceID.isDisableGeo = !DeviceID.isDisableGeo;
                var GeoFence = DeviceID.isDisableGeo ? "Disable" : "Enable";
                enableGeoFence.Text = GeoFence + " Geo Restriction";
            };
            #endregion

            #region API       
            apiText = new Label
            {
                Text = $"API URL : {APPPROPERTIES.apiUrl}",
            };

            APIURL = new Entry
            {
                IsSpellCheckEnabled = false,
                IsTextPredictionEnabled = false,
                HorizontalTextAlignment = TextAlignment.Center,
            };

            // The entry is seeded from the current in-memory API URL.
            APIURL.Text = APPPROPERTIES.apiUrl;
            SecureStorage.GetAsync("APIURL");

            btn1 = new Button
            {
                Text = "Sandbox",
                FontSize = 10,
                Margin = new Thickness(0, 5)
            };
            // The preset buttons only fill the entry, so nothing changes until Save is pressed.
            // Resetting the saveBtn text clears an earlier "Save Success".
            btn1.Clicked += (sender, e) =>
            {
                APIURL.Text = "https://02-api.sbx.service.example";
                saveBtn.Text = "Save";
            };

            btn2 = new Button
            {
                Text = "Production",
                FontSize = 10,
                Margin = new Thickness(0, 5)
            };
            btn2.Clicked += (sender, e) =>
            {
                APIURL.Text = "https://api.service.example";
                saveBtn.Text = "Save";
            };

            btn3 = new Button
            {
                Text = "Beta",
                FontSize = 10,
                Margin = new Thickness(0, 5)
            };
            btn3.Clicked += (sender, e) =>
            {
                APIURL.Text = "https://api-beta.service.example";
                saveBtn.Text = "Save";
            };

            saveBtn = new Button()
            {
                Text = "Save",
                FontSize = 10
            };
            // Applies the entry text as typed, empty text included, without validation: first the
            // in-memory URL, then the label, then SecureStorage under "APIURL". Because the write
            // comes last, a failing SetAsync leaves the session already using the new URL while
            // the stored value stays unchanged.
            saveBtn.Clicked += async (sender, e) =>
            {
                APPPROPERTIES.apiUrl = APIURL.Text;
                saveBtn.Text = "Save Success";
                apiText.Text = $"API URL : {APIURL.Text}";
                await SecureStorage.SetAsync("APIURL", APIURL.Text);
            };

            Grid apiButtons = new Grid();
            apiButtons.Children.Add(btn1, 0, 0);
            apiButtons.Children.Add(btn2, 1, 0);
            apiButtons.Children.Add(btn3, 2, 0);
            #endregion 

            #region  DEVICE PROPERTIES
            // The negative top margin pulls the link 10 units up toward the logout button above
            // it.
            Button deviceProperties = new Button
            {
                Margin = new Thickness(0, -10, 0, 0),
                Text = "Device Properties",
                Style = (Style)Xamarin.Forms.Application.Current.Resources["btnLink"],
                FontSize = 10,
                Command = new Command(
                    async () => 
                    {
                        // The popup layout is rebuilt on every tap, but apiText, APIURL, saveBtn
                        // and enableGeoFence are the constructor's single instances. Edits, the
                        // save label and the geo text therefore carry over between openings.
                        await Navigation.PushPopupAsync(new TemplatePopUp()
                        {
                            Content = new StackLayout()
                            {
                                Spacing = 15,
                                Children =
                                {
                                    new Label
                                    {
                                        // These values, the stored token included, are read each
                                        // time the popup opens, not when the page is created.
                                        Text = $"User ID : {APPPROPERTIES.userID}",
                                    },
                                    new Label
                                    {
                                        Text = $"Platform : {DeviceInfo.Platform + ""}",
                                    },
                                    new Label
                                    {
                                        Text = $"Device Model : {DeviceInfo.Model + " " + DeviceInfo.Version + ""}",
                                    },
                                    apiText,
                                    new Entry
                                    {
                                        Text = $"Device Id : {DependencyService.Get<IDeviceService>().GetId()}"
                                    },
                                     new Entry
                                    {
                                        Text = $"Token : {await SecureStorage.GetAsync("TokenId")}"
                                    },
                                    APIURL,
                                    saveBtn,
                                    enableGeoFence,
                                }
                            }
                        });
                    })
            };
            #endregion

            #region FOOTER        
            // Footer order is the logo, version, support prompt, mail link, logout button, then
            // the optional properties link.
            master.Children.Add(new Image
            {
                Source = "logo_feedback_dark.png",
                WidthRequest = Helpers.WidthPercent(70, 300),
                HorizontalOptions = LayoutOptions.Center,
            });
            master.Children.Add(new Label
            {
                Text = "v." + deviceParam.AppVer,
                HorizontalTextAlignment = TextAlignment.Center
            });
            master.Children.Add(new Label
            {
                Text = "For support please contact the feedback helpdesk:",
                Margin= new Thickness(0, 20, 0, 0),
                HorizontalTextAlignment= TextAlignment.Center,
            });
            master.Children.Add(helpEmail);
            master.Children.Add(btnLogout);
            // The flag is checked once, in the constructor, so setting IsTestFlight later does not
            // add the link to an existing page.
            if (DeviceID.IsTestFlight)
            {
                master.Children.Add(deviceProperties);
            }
            #endregion

            Content = master;
        }

    }
}
