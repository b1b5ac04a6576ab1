/*
 * Runs a two-step sign-in. The user types a username, the server is asked to text a code, and then
 * a row of five numeric boxes collects that code. The code goes to Auth.Login along with the
 * username and device id. LoadPage builds every control and ends in step one. currentPage switches
 * which controls are visible and clears the boxes when step two opens. The focus, backspace and
 * text-changed handlers share the currentFocus and lastedited indexes, so typing moves forward and
 * backspace moves back. When DeviceID.IsTestFlight is set, a popup also shows device values and
 * lets the API base address be changed and saved under "APIURL".
 */
using MobileApp.Services;
using Newtonsoft.Json.Linq;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Net.Http;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileApp.Views
{
    public class vwLogin : ContentPage
    {
        /// <summary>
        /// Index of the pin box whose text last changed, parsed back from that box's ClassId in
        /// Pinview_TextChanged.
        /// </summary>
        public int lastedited { get; set; }
        /// <summary>
        /// Index of the pin box that last got focus. Backspace moves to currentFocus - 1, and
        /// auto-submit only fires when this points at entries[4].
        /// </summary>
        public int currentFocus { get; set; }

        /// <summary>
        /// Number of pin boxes and code digits. It sizes entries and the grid columns, but login
        /// compares with the literal 5 and auto-submit with entries[4], so those checks do not
        /// follow a change here.
        /// </summary>
        private static int length = 5;
        private Entry username;
        private Entry APIURL;
        private Button btn1;
        private Button btn2;
        private Button btn3;
        private Button saveBtn;

        /// <summary>
        /// True while submitAuth awaits Auth.Login, so further text changes in the pin boxes cannot
        /// start a second login.
        /// </summary>
        private bool isSubmited;
        /// <summary>
        /// Rebuilt on every pin text change by joining the text of all boxes in order. Both login
        /// paths send it as the code.
        /// </summary>
        private string password;
        private Label errorText;
        private Label apiText;
        private Label label;
        /// <summary>
        /// Boxes are indexed 0 to 4, and each box's ClassId holds its own index so handlers can
        /// find it again.
        /// </summary>
        private CustomEntry[] entries = new CustomEntry[length];
        private Grid pin = new Grid() { HeightRequest = 55 };
        private Button btn_continue = new Button { Margin = new Thickness(0, 10, 0, -8) };
        private Button btn_login = new Button { Margin = new Thickness(0, 10, 0, -8) };
        /// <summary>
        /// The "btnLink" style is read from application resources when the field is initialised, so
        /// it must exist before the page is constructed.
        /// </summary>
        private Button btn_changeUsername = new Button { Style = (Style)Application.Current.Resources["btnLink"], Margin = new Thickness(0, 10, 0, -8) };

        public vwLogin()
        {
            // Created here, not in LoadPage, because currentPage writes this label's text.
            label = new Label()
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 0, 0, 5)
            };
            this.ControlTemplate = new ControlTemplate(typeof(TemplateMain));
            Title = "Login";
            HttpRequest.IsReload = true;
            // LoadPage is async void and is not awaited. Everything up to its first await (the
            // controls, including username and the pin boxes) exists when the constructor returns,
            // but Content is only set after the SecureStorage read finishes.
            LoadPage();
        }

        private async void LoadPage()
        {
            username = new Entry()
            {
                IsSpellCheckEnabled = false,
                IsTextPredictionEnabled = false,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = APPPROPERTIES.userName
            };
            // Pressing return in the username box requests the code, the same as tapping Continue.
            username.Completed += sendOTP;
            for (int i = 0; i < length; i++)
            {
                pin.ColumnDefinitions.Add(new ColumnDefinition());
                entries[i] = new CustomEntry
                {
                    Keyboard = Keyboard.Numeric,
                    HorizontalTextAlignment = TextAlignment.Center,
                    ClassId = i.ToString(),
                    FontSize = 28
                };
                entries[i].TextChanged += Pinview_TextChanged;
                entries[i].OnBackspace += VwLogin_OnBackspace;

                // Each platform uses its own focus hook, and both record the index and clear the
                // box. On any other platform neither is wired, so currentFocus stays 0.
                if (DeviceInfo.Platform.ToString() == "Android")
                {
                    entries[i].Focused += VwLogin_Focused;
                }
                if (DeviceInfo.Platform.ToString() == "iOS")
                {
                    entries[i].FocusedCustom += VwLogin_FocusedCustom;
                }
                pin.Children.Add(entries[i], i, 0);
            }

            btn_continue.Text = "CONTINUE";
            btn_continue.Released += sendOTP;

            btn_login.Text = "SIGN IN";
            btn_login.Released += login;

            btn_changeUsername.Text = "Change username";
            // Goes back to step one. The pin boxes keep their text until step two is shown again,
            // which clears them.
            btn_changeUsername.Command = new Command(() =>
            {
                currentPage(1);
            });


            errorText = new Label()
            {
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.DarkRed,
                FontSize = 12
            };

            var enableGeoFence = new Button
            {
                Text = "Disable Geo Restriction",
                FontSize = 10
            };
            // After each tap the text follows the flag: true shows "Disable", false shows
            // "Enable". The starting text is fixed and does not read the flag.
            enableGeoFence.Clicked += (sender, e) =>
            {
                DeviceID.isDisableGeo = !DeviceID.isDisableGeo;
                var onoff = DeviceID.isDisableGeo ? "Disable" : "Enable";
                enableGeoFence.Text = $"{onoff} Geo Restriction";
            };

            apiText = new Label()
            {
                Text = $"API URL : {APPPROPERTIES.apiUrl}"
            };

            APIURL = new Entry()
            {
                IsSpellCheckEnabled = false,
                IsTextPredictionEnabled = false,
                HorizontalTextAlignment = TextAlignment.Center,
            };
            // A saved address takes priority over the current APPPROPERTIES value. GetAsync gives
            // null when the key has never been stored.
            var storedApiUrl = await SecureStorage.GetAsync("APIURL");
            if(storedApiUrl != null)
            {
                APIURL.Text = storedApiUrl;
            } else
            {
                APIURL.Text = APPPROPERTIES.apiUrl;
            }

            btn1 = new Button()
            {
                Text = "Sandbox",
                FontSize = 10,
            };
            // The preset buttons only fill the entry and reset the Save caption. Nothing takes
            // effect until Save is tapped.
            btn1.Clicked += (sender, e) => {
                APIURL.Text = "https://01-api.sandbox.example";
                saveBtn.Text = "Save";
            };
            
            btn2 = new Button()
            {
                Text = "Production",
                FontSize = 10
            };
            btn2.Clicked += (sender, e) =>
            {
                APIURL.Text = "https://api.example";
                saveBtn.Text = "Save";
            };
            
            btn3 = new Button()
            {
                Text = "Beta",
                FontSize = 10
            };
            btn3.Clicked += (sender, e) =>
            {
                APIURL.Text = "https://api-beta.example";
                saveBtn.Text = "Save";
            };

            saveBtn = new Button()
            {
                Text = "Save",
                FontSize = 10
            };
            // Applies the address to APPPROPERTIES at once for later requests, then stores it.
            // vwSplashScreen reads it back on the next start.
            saveBtn.Clicked += async (sender, e) =>
            {
                APPPROPERTIES.apiUrl = APIURL.Text;
                saveBtn.Text = "Save Success";
                apiText.Text = $"API URL : {APIURL.Text}";
                await SecureStorage.SetAsync("APIURL", APIURL.Text);
            };

            var buttonArray = new Grid();
            buttonArray.Children.Add(btn1, 0, 0);
            buttonArray.Children.Add(btn2, 1, 0);
            buttonArray.Children.Add(btn3, 2, 0);

            var  debug = new Button
            {
                Margin = new Thickness(0, -10, 0, 0),
                Text = "Device Properties",
                Style = (Style)Application.Current.Resources["btnLink"],
                FontSize = 10,
                
                Command = new Command(async () =>
                {
                    // The popup reuses the same apiText, APIURL, saveBtn and enableGeoFence
                    // instances each time it opens, so their state carries over. The token is read
                    // when the popup is built.
                    await Navigation.PushPopupAsync(new TemplatePopUp()
                    {
                        Content = new StackLayout()
                        {
                            Spacing = 15,
                            Children =
                        {
                            new Label()
                            {
                                Text = string.IsNullOrEmpty(APPPROPERTIES.userID)? "Must Login to see userID" : $"User ID : {APPPROPERTIES.userID}"
                            },
                             new Label()
                            {
                                Text = $"Platform : {Xamarin.Essentials.DeviceInfo.Platform.ToString()}"
                            },
                            new Label()
                            {
                                Text = $"Device Model : {Xamarin.Essentials.DeviceInfo.Model.ToString()} {Xamarin.Essentials.DeviceInfo.Version.ToString()}"
                            },
                              new Label()
                            {
                                Text = $"ispush : {deviceParam.IsPushNotification.ToString()}"
                            },
                            apiText,
                            new Entry()
                            {
                                Text =  $"Device Id : { DependencyService.Get<IDeviceService>().GetId() }"
                            },
                            new Entry ()
                            {
                                Text = $"Token : { await SecureStorage.GetAsync("TokenId") }"
                            },
                            APIURL,
                            saveBtn,
                            enableGeoFence
                        }
                        }
                    });
                })
            };

            StackLayout layout = new StackLayout
            {
                Spacing = 8,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = Helpers.WidthPercent(80, 400)
            };

            layout.Children.Add(new Image
            {
                Source = "logo_feedback_dark.png",
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(15, Helpers.HeightPercent(15), 15, 30)
            });
            layout.Children.Add(label);
            layout.Children.Add(username);
            layout.Children.Add(pin);
            layout.Children.Add(btn_continue);
            layout.Children.Add(btn_login);
            layout.Children.Add(btn_changeUsername);
            layout.Children.Add(new Label
            {
                Text = "For further support please contact your campaign coordinator",
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 12,
                TextColor = COLORS.DarkGray,
                Margin = new Thickness(0, 15)
            });
            layout.Children.Add(errorText);
            // The device-properties button is only added to the layout when DeviceID.IsTestFlight
            // is true.
            if (DeviceID.IsTestFlight)
            {
                layout.Children.Add(debug);
            }
            
            Content = layout;

            // Opens in step one, with only the username box and Continue visible.
            currentPage(1);
        }

        /// <summary>
        /// Runs on iOS focus: records which box is active and empties it, so the next digit
        /// replaces the old one.
        /// </summary>
        private void VwLogin_FocusedCustom(object sender, EventArgs e)
        {
            CustomEntry entry = (CustomEntry)sender;
            currentFocus = int.Parse(entry.ClassId);
            entries[currentFocus].Text = string.Empty;
        }
        private void VwLogin_Focused(object sender, FocusEventArgs e)
        {
            CustomEntry entry = (CustomEntry)sender;
            currentFocus = int.Parse(entry.ClassId);
            entries[currentFocus].Text = string.Empty;
        }
        /// <summary>
        /// Moves focus back one box and does nothing on the first box. On Android the previous box
        /// is emptied first. On iOS only focus moves, because FocusedCustom empties the box when it
        /// gains focus.
        /// </summary>
        private void VwLogin_OnBackspace(object sender, EventArgs e)
        {
            if (DeviceInfo.Platform.ToString() == "iOS")
            {
                try
                {
                    if (currentFocus > 0)
                    {
                        if (!string.IsNullOrEmpty(entries[currentFocus - 1].Text))
                        {
                            entries[currentFocus - 1].Focus();
                        }
                        else
                        {
                            entries[currentFocus - 1].Focus();
                        }

                    }
                }
                catch
                {
                    entries[1].Focus();
                    if (currentFocus > 0)
                    {
                        entries[currentFocus - 1].Text = string.Empty;
                        entries[currentFocus - 1].Focus();
                    }
                }
            }
            else
            {
                if (currentFocus > 0)
                {
                    entries[currentFocus - 1].Text = string.Empty;
                    entries[currentFocus - 1].Focus();
                }
            }
        }

        /// <summary>
        /// Keeps each box to one character, rebuilds password, submits automatically when the code
        /// is complete, and moves focus forward. Setting Text here raises this handler again with
        /// the trimmed value.
        /// </summary>
        private void Pinview_TextChanged(object sender, TextChangedEventArgs e)
        {
            CustomEntry entry = (CustomEntry)sender;
            lastedited = int.Parse(entry.ClassId);
            var textLength = 1;
            var text = entries[lastedited].Text;
            if (text != null && text.Length > textLength)
            {
                // Drops the first character. For example, "37" becomes "7", so the newest digit is
                // kept when it was typed after the old one.
                text = text.Remove(0, 1);
                entries[lastedited].Text = text;
            }

            // Adding a null or empty box adds nothing. Boxes "1", "2", "", "4", "5" give "1245",
            // which has length 4 and is too short to submit.
            password = null;
            foreach (var entriesData in entries)
            {
                password += entriesData.Text;
            }

            // Submits only when all five digits are present, focus is on the last box, and no
            // login is already running.
            if (password.Length >= length && entries[currentFocus] == entries[4] && !isSubmited)
            {
                submitAuth();
            }


            // An emptied box, for example from a focus handler or backspace, stops here, so
            // clearing never moves focus forward.
            if (string.IsNullOrEmpty(entries[lastedited].Text))
            {

                return;
            }
            else if ((lastedited + 1) < length)
            {
                // Moves to the next box and empties it if it already holds a digit, so the user
                // writes over old input in order.
                entries[lastedited + 1].Focus();
                if (lastedited != 4)
                {
                    if (!string.IsNullOrEmpty(entries[lastedited + 1].Text))
                    {
                        entries[lastedited + 1].Text = null;
                    }
                }
            }
        }

        /// <summary>
        /// Checks the username, then posts it, escaped, to SendLoginCode. A failed status shows a
        /// generic alert. A body containing "success" in any case opens step two. Any other body is
        /// shown as an alert with "Failed:" removed.
        /// </summary>
        private async void sendOTP(object sender, EventArgs e)
        {

            if (string.IsNullOrEmpty(username.Text))
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Oops", "Username cannot be empty", "OK");
                return;
            }

            var response = await HttpRequest.POST("/api/Doorknock/SendLoginCode?userName=" + Uri.EscapeDataString(username.Text) + "&authCode=YOUR_AUTH_CODE");
            if (!response.IsSuccessStatusCode)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Oops", "There was an error trying to send the one time pin code, Please try again", "OK");
                return;
            }

            var str = await response.Content.ReadAsStringAsync();
            if (str.ToLower().Contains("success"))
            {
                // Strips the prefix and quotes. For example, "\"Success:1234\"" becomes "1234",
                // which the label shows as the ending of the mobile number.
                var data = str.Replace("Success:", null).Replace("\"", null);
                currentPage(2, data);
                entries[0].Focus();
            }
            else
            {
                await DisplayAlert("Oops", str.Replace("Failed:", null), "OK");
            }
        }

        /// <summary>
        /// Page 1 shows the username box and Continue. Any other value shows the pin row, Sign In
        /// and Change username. Only page 2 empties the boxes and puts mobileNo into the label.
        /// </summary>
        private void currentPage(int page, string mobileNo = null)
        {
            label.Text = page == 1 ? "Username" :
                $"SMS has been sent to mobile number ending with {mobileNo}\n\nPlease enter your 5 digit code";

            username.IsVisible = page == 1;
            btn_continue.IsVisible = page == 1;
            pin.IsVisible = page != 1;
            btn_login.IsVisible = page != 1;
            btn_changeUsername.IsVisible = page != 1;

            if (page == 2)
            {
                for (int i = 0; i < length; i++)
                {
                    entries[i].Text = string.Empty;
                }
            }
        }

        void login(object sender, EventArgs e)
        {
            // Rejects codes shorter than five characters. The alert is not awaited, so the method
            // returns while the alert is still showing.
            if (password.Length < 5)
            {
                DisplayAlert("Oops", "Please enter valid OTP Code", "OK");
                return;
            }
            submitAuth();
        }

        /// <summary>
        /// Holds isSubmited true for the whole login. The user name sent is the username, "$", then
        /// the device id, so "user1" with device "abc" gives "user1$abc".
        /// </summary>
        private async void submitAuth()
        {
            HttpRequest.IsReload = true;
            isSubmited = true;
            await Auth.Login(username.Text + "$" + deviceParam.IdDevice, password);
            isSubmited = false;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back button, so the user cannot back out of the
            // login page.
            return true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // Focuses the username box each time the page appears. Any exception from Focus is
                // ignored.
                username.Focus();
            }
            catch (Exception)
            {
            }
        }
    }
}
