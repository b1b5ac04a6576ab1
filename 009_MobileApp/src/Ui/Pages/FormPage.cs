/*
 * Shows a contact form page whose controls, receivers and thank-you text come from a
 * DataContentPageElement, and sends the filled form as a queued SendForm API call. The constructor
 * builds every control first; for form type 2 it then asks for location permission and starts GPS
 * updates, which store rounded coordinates and, through a timer, fill a reverse-geocoded address
 * from an HTTP POST, and that type also lets the user pick and rotate a picture. On appearing, a
 * logged-in user's profile fills any empty contact fields. SendButton_Clicked packs fields,
 * coordinates and a rotated, resized Base64 picture into a request queued through pageBase, and
 * the IApiCallerDone methods handle its outcome by clearing the form, alerting and popping the
 * page, saving a failed quiz submission as a pending call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using MobileApp.Common.ApiContainer;
using ZXing.Net.Mobile.Forms;
using System.Net.Http;
using Newtonsoft.Json;
using MobileApp.Helpers;
using System.Text;
using MobileApp.Ui.Helper;
using MobileApp.Ui.Platform;
using MobileApp.Ui.Container;
using MobileApp.Ui.DefaultView;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Resources;
using Xamarin.Essentials;
using Permission = Xamarin.Essentials.Permissions.BasePlatformPermission;
using MobileApp.Common.Enums;
using MobileApp.Ui.Extension;
using Image= Xamarin.Forms.Image;

namespace MobileApp.Ui.Pages
{
    public class FormPage : ContentPageExtended, Logic.Service.IApiCallerDone
    {
        private const string LocalizationUrl = "https://pushapi.vendor.example/api/AppServices/Geolocalization";
        /// <summary>
        /// Timer that delays the reverse-geocoding lookup after a position change; replaced on each
        /// qualifying update and stopped when the page disappears or is destroyed.
        /// </summary>
        private Helper.CancellableTimer _localizationTimerHook;
        /// <summary>
        /// Created lazily on the first picture request so the PictureResult handler is attached
        /// once; detached in PageDestroyedHook.
        /// </summary>
        private IDeviceMediaPickerHook _deviceMediaPickerHook;
        private IDeviceLocationHook _deviceLocationHook;
        private PageBase pageBase;

        private DataContentPageElement _contentPageElement;
        private Picker _formObjectPicker;
        private Editor _formMessage;
        private EntryViewDefault _formReportingAddress;

        private StackLayout _stackImageContainer;
        private Image _formImage;
        private byte[] _formImageBytes;

        private bool permissionRequested;

        /// <summary>
        /// Id returned by StartUpdatingLocation and passed back to StopUpdatingLocation; stays -1
        /// until location updates start.
        /// </summary>
        private int _deviceLocationInstance = -1;
        private LabelViewDefault _formGpsInformation;
        /// <summary>
        /// Latitude and longitude rounded to UiConstants.GpsPositionRoundedDecimals; null until the
        /// first location update and again after CleanFormFields, so the request then carries no
        /// coordinates.
        /// </summary>
        private decimal? _formGpsLatitude;
        private decimal? _formGpsLongitude;

        /// <summary>
        /// Rotation in degrees applied both to the preview and, at send time, to the picture bytes;
        /// starts from the picker's reported rotation and changes by 90 per tap.
        /// </summary>
        private int _rotation;

        private EntryViewDefault _formUserLastname;
        private EntryViewDefault _formUserFirstname;
        private EntryViewDefault _formUserPhone;
        private EntryViewDefault _formUserEmail;

        public FormPage(DataContentPageElement contentElement, bool isModal, PageAnimationType pageAnimation) : base(pageAnimation, contentElement)
        {
            // The element drives the whole layout and every callback, so a null element is
            // rejected before anything is built.
            if (contentElement == null)
                throw new ArgumentNullException(nameof(contentElement));

            pageBase = new PageBase(this, true, contentElement.DesignStylePageSafe());
            IsModal = isModal;
            _contentPageElement = contentElement;
            
            // BuildLayout must run before geolocation starts, because the location handler writes
            // into the address entry and GPS label that only BuildLayout creates.
            Content = pageBase.PreparePanel(BuildLayout(), false);

            // Form type 2 is the only type whose layout contains the address and GPS controls, so
            // location tracking is started only for it.
            if (_contentPageElement.FormType == 2)
            {
                CheckPermissionAndStartGeoLocation();
            }

            pageBase.OnAppearing();
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // Only a logged-in user has the stored email and token that the profile request needs;
            // otherwise the contact fields stay as typed.
            if (Helpers.Settings.IsLoggedIn)
            {
                using (Logic.Service.WelvaVanClient apiClient = new Logic.Service.WelvaVanClient())
                {
                    WelvaVan.DataObjects.Account.GetProfileRequest request = new WelvaVan.DataObjects.Account.GetProfileRequest
                    {
                        DeviceId = UiHelper.DeviceId,
                        Email = Settings.Account.Email,
                        Token = Settings.Account.Token
                    };
                    Logic.Service.ExternalApi.FillCommonPropertiesInRequest(request);

                    // The await returns to this page after the profile call, so the fields read
                    // and written below belong to controls BuildLayout already created in the
                    // constructor.
                    WelvaVan.DataObjects.Account.GetProfileResponse profile = await apiClient.GetProfile(request);
                    if (profile != null)
                    {
                        // Each field is filled only when empty, so anything the user typed before
                        // the profile arrived is kept; a profile with a null value leaves that
                        // field empty.
                        if (string.IsNullOrEmpty(_formUserFirstname.Entry.Text))
                            _formUserFirstname.Entry.Text = profile.FirstName;

                        if (string.IsNullOrEmpty(_formUserLastname.Entry.Text))
                            _formUserLastname.Entry.Text = profile.LastName;

                        if (string.IsNullOrEmpty(_formUserPhone.Entry.Text))
                            _formUserPhone.Entry.Text = profile.Phone;

                        if (string.IsNullOrEmpty(_formUserEmail.Entry.Text))
                            _formUserEmail.Entry.Text = profile.Email;
                    }
                }
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Stops GPS updates and the pending address lookup while the page is hidden, so no
            // handler writes to the controls in the meantime.
            StopUserLocation();
            _localizationTimerHook?.StopTimer();
        }

        protected override void PageDestroyedHook()
        {
            StopUserLocation();
            _localizationTimerHook?.StopTimer();
            
            if (_deviceMediaPickerHook != null)
            {
                // Detaches from the shared platform picker so a later picture result is not
                // delivered to a destroyed page.
                _deviceMediaPickerHook.PictureResult -= DeviceMediaPickerHook_PictureResult;
            }
        }

        private async void PickImageButton_Clicked(object sender, EventArgs e)
        {
            // Both camera and storage-write permissions must be granted; if either is refused the
            // picker is never opened.
            if (await Helpers.TelmerixHelper.CheckPermissions(new List<Permission>()
                {
                    new Permissions.Camera(),
                    new Permissions.StorageWrite()
                }))
            {
                if (_deviceMediaPickerHook == null)
                {
                    _deviceMediaPickerHook = DependencyService.Get<IDeviceMediaPickerHook>();
                    _deviceMediaPickerHook.PictureResult += DeviceMediaPickerHook_PictureResult;
                }

                _deviceMediaPickerHook.TakeOrSelectPicture(false, false, false, 1);
            }
        }

        private async void DeviceMediaPickerHook_PictureResult(object sender, MediaPickerEventArgs e)
        {
            // A cancelled pick leaves the current picture, bytes and saved file untouched.
            if (e.Cancel) return;

            // Runs before the length check, so a null result deletes the previously saved file and
            // writes nothing, while an empty array writes an empty file.
            await SavePendingPicture(e.PictureBytes);

            if (e.PictureBytes != null && e.PictureBytes.Length > 0)
            {
                // The raw, unrotated bytes are kept; the rotation is stored separately and applied
                // to the bytes only when the form is sent.
                _formImageBytes = e.PictureBytes;
                _rotation = e.Rotation;
                _formImage.Rotation = _rotation;
                // The factory builds a new MemoryStream over the same bytes each time the image
                // source is opened, so the preview can be reloaded.
                _formImage.Source = ImageSource.FromStream(() => new System.IO.MemoryStream(e.PictureBytes));

                _stackImageContainer.IsVisible = true;
            }
            else
            {
                // A result without bytes clears the stored picture and hides the rotate buttons
                // and preview, so the next send carries no picture.
                _formImageBytes = null;
                _formImage.Source = null;
                _stackImageContainer.IsVisible = false;
            }
        }

        private void SendButton_Clicked(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                // The message is the only field checked before sending; contact fields and picture
                // may be empty.
                if (string.IsNullOrEmpty(_formMessage.Text))
                {
                    await NavigationState.NavigationPage.DisplayAlert(MobileApp.Resources.GlobalResources.GeneralError, MobileApp.Resources.GlobalResources.Form_FillRequiredFields, MobileApp.Resources.GlobalResources.Ok);
                    return;
                }

                string message = string.Empty;
                message += _formMessage.Text;
                if (_contentPageElement.FormType == 3)
                {
                    // For form type 3 the quiz summary from QuizManager is appended on a new line,
                    // so the receiver gets the user's text followed by the quiz answers.
                    message += "\n" + Logic.QuizManager.Instance().GetQuizSummary();
                }

                pageBase.ShowWaiting();

                // The receiver email and theme come from the picked object; SelectedIndex is -1
                // only when no object was added to the picker, and then the element's own email is
                // used and Theme is null.
                SendFormRequest request = new SendFormRequest
                {
                    DeviceId = UiHelper.DeviceId,
                    ElementId = _contentPageElement.Id,
                    ReceiverEmail = _formObjectPicker.SelectedIndex != -1 ? _contentPageElement.ObjectsList[_formObjectPicker.SelectedIndex].Email : _contentPageElement.Email,
                    SenderFirstName = _formUserFirstname.Entry.Text,
                    SenderLastName = _formUserLastname.Entry.Text,
                    SenderPhone = _formUserPhone.Entry.Text,
                    SenderEmail = _formUserEmail.Entry.Text,
                    Theme = _formObjectPicker.SelectedIndex != -1 ? _contentPageElement.ObjectsList[_formObjectPicker.SelectedIndex].Object : null,
                    Message = message,
                    Location = _formReportingAddress?.Entry.Text,
                    Latitude = _formGpsLatitude,
                    Longitude = _formGpsLongitude,
                    PictureContent = _formImageBytes != null ? Convert.ToBase64String(PictureHelper.ResizePicture(UiHelper.RotatePicture(_formImageBytes, _rotation), 1200, 1200, 300, PictureFormat.Jpeg)) : null
                };
                // The request is passed as the single parameter; QuizErrorMessage later reads it
                // back as Parameters[0] to store it as a pending call.
                Logic.Service.CallerWaiting callerWaiting = new Logic.Service.CallerWaiting(Logic.Service.CallKind.SendForm, UiHelper.LanguageForApiCall, false, new object[] { request });
                // The call runs through pageBase's queue, and its result arrives later in
                // TaskDone, CallResultOk or CallInvalidResult while the waiting indicator stays
                // shown.
                await pageBase.EnqueueCaller(callerWaiting);
            });
        }

        private async Task<string> GetAddress(double latitude, double longitude)
        {
            // The same container type carries the coordinates out in the POST body and describes
            // the JSON read back.
            ChantierLocalizationContainer container = new ChantierLocalizationContainer
            {
                Latitude = latitude,
                Longitude = longitude
            };
            string geoReverseAddress = string.Empty;

            try
            {
                StringContent httpContent = new StringContent(JsonConvert.SerializeObject(container), Encoding.UTF8, "application/json");
                using (HttpClient httpClient = new HttpClient())
                {
                    HttpResponseMessage response = await httpClient.PostAsync(LocalizationUrl, httpContent);
                    if (response.IsSuccessStatusCode)
                    {
                        string strResponse = await response.Content.ReadAsStringAsync();
                        ChantierLocalizationContainer returnContainer = JsonConvert.DeserializeObject<ChantierLocalizationContainer>(strResponse);
                        // Builds "Address StreetNumber, Zip City"; for example Address "Main St",
                        // StreetNumber "5", Zip "1000" and City "Town" give "Main St 5, 1000
                        // Town", and null parts become empty text.
                        geoReverseAddress = returnContainer.Address + " " + returnContainer.StreetNumber + ", " + returnContainer.Zip + " " + returnContainer.City;
                    }
                }
            }
            catch (Exception) { }

            return geoReverseAddress;
        }

        private void DeviceLocationHook_LocationUpdated(object sender, LocationEventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Each update first shows the loading text; the coordinate text replaces it only
                // when the delayed lookup completes.
                _formGpsInformation.Label.Text = MobileApp.Resources.GlobalResources.Form_LoadingGpsData;

                // The lookup is rescheduled only when both the rounded latitude and the rounded
                // longitude differ from the stored ones; a change in just one of them only updates
                // the stored values below.
                if (Math.Round(Convert.ToDecimal(e.Latitude), UiConstants.GpsPositionRoundedDecimals) != _formGpsLatitude && Math.Round(Convert.ToDecimal(e.Longitude), UiConstants.GpsPositionRoundedDecimals) != _formGpsLongitude)
                {
                    _localizationTimerHook?.StopTimer();
                    // Replacing the timer after stopping the old one means rapid position changes
                    // lead to a single lookup for the latest qualifying position.
                    _localizationTimerHook = new Helper.CancellableTimer(async () =>
                    {
                        // The callback stops its own timer first, so each scheduled lookup runs
                        // once.
                        _localizationTimerHook?.StopTimer();

                        _formReportingAddress.Entry.Text = await GetAddress(e.Latitude, e.Longitude);
                        _formGpsInformation.Label.Text = $"GPS = {Math.Round(e.Latitude, UiConstants.GpsPositionRoundedDecimals)} / {Math.Round(e.Longitude, UiConstants.GpsPositionRoundedDecimals)}";
                    }, 2000, 2000);
                }
                // Stored after the comparison above, so the next update is compared against this
                // position.
                _formGpsLatitude = Math.Round(Convert.ToDecimal(e.Latitude), UiConstants.GpsPositionRoundedDecimals);
                _formGpsLongitude = Math.Round(Convert.ToDecimal(e.Longitude), UiConstants.GpsPositionRoundedDecimals);
            });
        }


        private void QuizErrorMessage(Logic.Service.CallerWaiting callerWaiting, object result)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                // The form is cleared before the alert even though the submission failed; the
                // request survives only as the pending call stored below.
                CleanFormFields();

                pageBase.HideWaiting();
                await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, GlobalResources.QuizFormFailed, GlobalResources.Ok);

                // Stores the original request under a UTC timestamp key with year through
                // milliseconds, so successive failures get distinct, time-ordered keys.
                Settings.AddPendingCall(DateTime.UtcNow.ToString("yyyyMMddHHmmssfff"), callerWaiting.CallKind, callerWaiting.Language, callerWaiting.Parameters[0]);

                // Pops only when the navigation stack is non-empty, returning the user to the
                // previous page after the alert is dismissed.
                if (NavigationState.NavigationPage.Navigation.NavigationStack.Count() > 0)
                {
                    await NavigationState.NavigationPage.PopAsync();
                }

            });
        }

        #region IApiCallerDone
        public void TaskDone(Logic.Service.CallerWaiting callerWaiting, object result, Exception raisedException)
        {
            // Forwards completion to pageBase, which owns the waiting indicator and the caller
            // queue.
            pageBase?.TaskDone(callerWaiting, result, raisedException);
        }

        public void CallInvalidResult(Logic.Service.CallerWaiting callerWaiting, object result)
        {
            if (callerWaiting == null)
                throw new ArgumentNullException(nameof(callerWaiting));

            // Only form type 3 reacts to an invalid result, by storing the submission as pending;
            // other types ignore it here.
            if (_contentPageElement.FormType == 3)
                QuizErrorMessage(callerWaiting, result);
        }

        public void CallResultOk(Logic.Service.CallerWaiting callerWaiting, object result)
        {
            if (callerWaiting == null)                 
                throw new ArgumentNullException(nameof(callerWaiting));

            SendFormResult formResult = result as SendFormResult;

            // A result that is not a SendFormResult counts as failure just like a result with
            // errors.
            if (formResult == null || formResult.Errors.Count > 0)
            {
                if (_contentPageElement.FormType == 3)
                {
                    QuizErrorMessage(callerWaiting, result);
                }
                else
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        pageBase.HideWaiting();
                        // Shows the server's first error message when there is one, otherwise the
                        // generic error text; the form keeps its fields so the user can retry.
                        await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralError, formResult?.Errors.Count > 0 ? formResult.Errors[0].ErrorMessage : GlobalResources.GeneralErrorMessage, GlobalResources.Ok);
                    });
                }
            }
            else
            {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        CleanFormFields();

                        pageBase.HideWaiting();
                        await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, _contentPageElement.ThanksMessage, GlobalResources.Ok);

                        // On success the form page is popped, and for type 3 a second pop also
                        // removes the quiz page opened before it.
                        if (NavigationState.NavigationPage.Navigation.NavigationStack.Count() > 0)
                        {
                            await NavigationState.NavigationPage.PopAsync();
                            // Quiz page opened previously
                            if (_contentPageElement.FormType == 3)
                                await NavigationState.NavigationPage.PopAsync();
                        }
                });
                // Runs right away on the calling thread, before the queued main-thread block,
                // which hides the indicator again.
                pageBase?.HideWaiting();
            }
        }

        public Uri AlternativeWebpage(Logic.Service.CallerWaiting callerWaiting)
        {
            // Returns the same fixed address whatever call is passed in.
            return new Uri("http://www.vendor.example/");
        }
        #endregion

        #region Layout builder
        private View BuildLayout()
        {
            DesignStylePage style = _contentPageElement.DesignStylePageSafe();
            ScrollView scrollView = new ScrollView
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(style.Background.BackgroundColor),
                Padding = style.PaddingPlatform
            };

            StackLayoutDefault layout = new StackLayoutDefault
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                Spacing = 5
            };

            // With no objects the picker is built but hidden, which leaves SelectedIndex at -1 and
            // makes the send use the element's own email.
            bool hasObjects = _contentPageElement.ObjectsList.Any();

            _formObjectPicker = new Picker
            {
                HorizontalOptions = LayoutOptions.Fill,
                IsVisible = hasObjects
            };

            if (hasObjects)
            {
                foreach (var obj in _contentPageElement.ObjectsList)
                {
                    _formObjectPicker.Items.Add(obj.Object);
                }

                // Preselecting the first object means a receiver is always chosen when objects
                // exist.
                _formObjectPicker.SelectedIndex = 0;
            }

            var formMessageLabel = new LabelViewDefault(style)
            {
                HorizontalOptions = LayoutOptions.Fill,
                Label =
                {
                    Text = MobileApp.Resources.GlobalResources.Form_MessageTitle
                }
            };

            _formMessage = new Editor
            {
                HorizontalOptions = LayoutOptions.Fill,
                HeightRequest = 160,
                BackgroundColor = new Color(.95, .95, .95)
            };
            _formMessage.Effects.Add(Effect.Resolve("Effects.ClearEntryEffect")); 

            _formUserLastname = new EntryViewDefault(style)
            {
                HorizontalOptions = LayoutOptions.Fill
            };
            _formUserLastname.Entry.BackgroundColor = Color.White;
            _formUserLastname.Entry.Placeholder = MobileApp.Resources.GlobalResources.Form_LastnamePlaceholder;
            // iOS gets a Next key because the Completed handlers below move focus down the contact
            // fields.
            _formUserLastname.Entry.ReturnKeyType = UiHelper.DeviceOnPlatform(iOS: ReturnKeyType.Next, android: ReturnKeyType.Done, winPhone: ReturnKeyType.Done);

            _formUserFirstname = new EntryViewDefault(style)
            {
                HorizontalOptions = LayoutOptions.Fill
            };
            _formUserFirstname.Entry.BackgroundColor = Color.White;
            _formUserFirstname.Entry.Placeholder = MobileApp.Resources.GlobalResources.Form_FirstnamePlaceholder;
            _formUserFirstname.Entry.ReturnKeyType = UiHelper.DeviceOnPlatform(iOS: ReturnKeyType.Next, android: ReturnKeyType.Done, winPhone: ReturnKeyType.Done);

            _formUserPhone = new EntryViewDefault(style)
            {
                HorizontalOptions = LayoutOptions.Fill
            };
            _formUserPhone.Entry.BackgroundColor = Color.White;
            _formUserPhone.Entry.Placeholder = MobileApp.Resources.GlobalResources.Form_PhonePlaceholder;
            _formUserPhone.Entry.Keyboard = Keyboard.Default;
            _formUserPhone.Entry.ReturnKeyType = UiHelper.DeviceOnPlatform(iOS: ReturnKeyType.Next, android: ReturnKeyType.Done, winPhone: ReturnKeyType.Done);
            
            _formUserEmail = new EntryViewDefault(style)
            {
                HorizontalOptions = LayoutOptions.Fill
            };
            _formUserEmail.Entry.BackgroundColor = Color.White;
            _formUserEmail.Entry.Placeholder = MobileApp.Resources.GlobalResources.Form_EmailPlaceholder;
            _formUserEmail.Entry.Keyboard = Keyboard.Email;
            _formUserEmail.Entry.ReturnKeyType = ReturnKeyType.Done;

            ButtonViewDefault sendButton = new ButtonViewDefault(style)
            {
                HorizontalOptions = LayoutOptions.Fill,
                Button =
                {
                    Text = MobileApp.Resources.GlobalResources.Form_Send
                }
            };
            sendButton.Button.Clicked += SendButton_Clicked;


            // Completed handlers chain focus lastname, firstname, phone, email; the email field
            // ends the chain with a Done key.
            _formUserLastname.Entry.Completed += (object sender, EventArgs args) =>
            {
                _formUserFirstname.Entry.Focus();
            };

            _formUserFirstname.Entry.Completed += (object sender, EventArgs args) =>
            {
                _formUserPhone.Entry.Focus();
            };

            _formUserPhone.Entry.Completed += (object sender, EventArgs args) =>
            {
                _formUserEmail.Entry.Focus();
            };

            // The title is shown in the page body when the navigation stack is empty or the title
            // is longer than UiConstants.EstimatedTitleInBarSigns.
            if (!string.IsNullOrEmpty(_contentPageElement.Title) && (NavigationState.NavigationPage.Navigation.NavigationStack.Count() == 0 || _contentPageElement.Title.Length > UiConstants.EstimatedTitleInBarSigns))
            {
                var title = new LabelViewDefault(style)
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    Label =
                    {
                        Text = _contentPageElement.Title,
                        FontSize = DesignStyleHelper.TextSizePlatform("Large", typeof(Label)),
                        HorizontalTextAlignment = TextAlignment.Center
                    }
                };
                layout.Children.Add(title);
            }
            
            // Children are added top to bottom: optional title, picker, message label and editor,
            // then the type 2 block, then contact fields and the send button.
            layout.Children.Add(_formObjectPicker);
            layout.Children.Add(formMessageLabel);
            layout.Children.Add(_formMessage);
            
            // Send picture form
            if (_contentPageElement.FormType == 2)
            {
                // These controls exist only for form type 2; elsewhere _formReportingAddress,
                // _formGpsInformation, _formImage and _stackImageContainer stay null, which the
                // null checks in sending and clearing rely on.
                _formReportingAddress = new EntryViewDefault(style)
                {
                    HorizontalOptions = LayoutOptions.Fill
                };

                _formReportingAddress.Entry.BackgroundColor = Color.White;
                _formReportingAddress.Entry.Placeholder = MobileApp.Resources.GlobalResources.Form_Address;
                _formReportingAddress.Entry.Keyboard = Keyboard.Default;
                _formReportingAddress.Entry.ReturnKeyType = ReturnKeyType.Done;
                
                _formGpsInformation = new LabelViewDefault(style)
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    Label =
                    {
                        HorizontalTextAlignment = TextAlignment.Center,
                        Text = MobileApp.Resources.GlobalResources.Form_LoadingGpsData,
                        FontSize = DesignStyleHelper.TextSizePlatform("Small", typeof(Label))
                    }
                };

                // Stays hidden until a picture with bytes arrives, so the rotate buttons appear
                // only when there is something to rotate.
                _stackImageContainer = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    IsVisible = false
                };

                StackLayout rotateContainer = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    HeightRequest = 60
                };

                Image rotateLeft = new Image
                {
                    HeightRequest = 40,
                    WidthRequest = 40,
                    Aspect = Aspect.AspectFit,
                    BackgroundColor = Color.White,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Source = ImageSource.FromFile(PlatformHelper.PictureName("rotate_left", "rotate_left", "rotate_left"))
                };
                rotateLeft.GestureRecognizers.Add(RotatePicture(-90));

                Image rotateRight = new Image
                {
                    HeightRequest = 40,
                    WidthRequest = 40,
                    Aspect = Aspect.AspectFit,
                    BackgroundColor = Color.White,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Source = ImageSource.FromFile(PlatformHelper.PictureName("rotate_right", "rotate_right", "rotate_right"))
                };
                rotateRight.GestureRecognizers.Add(RotatePicture(90));

                rotateContainer.Children.Add(rotateLeft);
                rotateContainer.Children.Add(rotateRight);

                _stackImageContainer.Children.Add(rotateContainer);

                // Width and height are both set to the device width, giving a square preview area
                // in which AspectFit keeps the picture's proportions.
                _formImage = new Image
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Aspect = Aspect.AspectFit,
                    HeightRequest = UiHelper.DeviceWidth, 
                    WidthRequest = UiHelper.DeviceWidth,
                    Margin = 0
                };

                _stackImageContainer.Children.Add(_formImage);

                ButtonViewDefault pickImageButton = new ButtonViewDefault(style)
                {
                    Button =
                    {
                        Text = MobileApp.Resources.GlobalResources.Form_PickPicture
                    }
                };
                pickImageButton.Button.Clicked += PickImageButton_Clicked;

                layout.Children.Add(_formReportingAddress);
                layout.Children.Add(_formGpsInformation);
                layout.Children.Add(_stackImageContainer);
                layout.Children.Add(pickImageButton);
            }
            
            layout.Children.Add(_formUserLastname);
            layout.Children.Add(_formUserFirstname);
            layout.Children.Add(_formUserPhone);
            layout.Children.Add(_formUserEmail);
            layout.Children.Add(sendButton);
            
            scrollView.Content = layout;

            return scrollView;
        }

        private TapGestureRecognizer RotatePicture(int delta)
        {
            return new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    // The remainder keeps the value within -359..359 and keeps its sign; for
                    // example 270 + 90 = 360 gives 0, while 0 - 90 stays -90, which rotates the
                    // view the same way as 270.
                    _rotation += delta;
                    _rotation %= 360;
                    _formImage.Rotation = _rotation;
                }),
                NumberOfTapsRequired = 1,
            };
        }
        #endregion

        #region Autogeoloc
        private async void CheckPermissionAndStartGeoLocation()
        {
            // The flag makes one permission request per page instance, even if this method is
            // called again.
            if (permissionRequested)
            {
                return;
            }
            permissionRequested = true;

            if (await Helpers.TelmerixHelper.CheckPermissions(new List<Permission>()
                {
                    new Permissions.LocationWhenInUse()
                }))
            {
                // Location starts only when permission is granted; otherwise the GPS label keeps
                // its loading text and no coordinates are sent.
                GetUserLocation();
            }
        }

        public void GetUserLocation()
        {
            // The null check prevents a second subscription and a second platform start while
            // updates are running.
            if (_deviceLocationHook == null)
            {
                _deviceLocationHook = DependencyService.Get<IDeviceLocationHook>();
                _deviceLocationHook.PrepareLocation();
                _deviceLocationHook.LocationUpdated += DeviceLocationHook_LocationUpdated;
                _deviceLocationInstance = _deviceLocationHook.StartUpdatingLocation();
            }
        }

        public void StopUserLocation()
        {
            if (_deviceLocationHook != null)
            {
                _deviceLocationHook.LocationUpdated -= DeviceLocationHook_LocationUpdated;
                _deviceLocationHook.StopUpdatingLocation(_deviceLocationInstance);
                // Resetting the hook to null lets GetUserLocation start a new session later.
                _deviceLocationHook = null;
            }
        }
        #endregion

        private async Task SavePendingPicture(byte[] content)
        {
            // The same fixed file name is used each time, so every new picture result replaces the
            // previously saved one.
            string fileName = "picture.jpg";
            var fileSystem = DependencyService.Get<IFileSystemHook>();

            if (fileSystem.Exists(string.Empty, fileName))
            {
                await fileSystem.DeleteFileAsync(string.Empty, fileName);
            }

            if (content != null)
            {
                await fileSystem.WriteBinaryAsync(string.Empty, fileName, content);
            }
        }

        private void CleanFormFields()
        {
            // Resets the picker to its first object and empties every field and stored value, so
            // the next send starts from a blank form.
            _formObjectPicker.SelectedIndex = 0;
            _formMessage.Text = string.Empty;
            if (_formReportingAddress != null) { _formReportingAddress.Entry.Text = string.Empty; }
            if (_formGpsInformation != null) { _formGpsInformation.Label.Text = string.Empty; }
            if (_formImage != null) { _formImage.Source = null; }
            _formImageBytes = null;
            _formGpsLatitude = null;
            _formGpsLongitude = null;
            _formUserLastname.Entry.Text = string.Empty;
            _formUserFirstname.Entry.Text = string.Empty;
            _formUserPhone.Entry.Text = string.Empty;
            _formUserEmail.Entry.Text = string.Empty;
        }

        #region Sub classes
        /// <summary>
        /// Serialized with only Latitude and Longitude set for the POST body, and filled from the
        /// response JSON to build the address text.
        /// </summary>
        class ChantierLocalizationContainer
        {
            public double? Latitude { get; set; }
            public double? Longitude { get; set; }
            public string Address { get; set; }
            public string StreetNumber { get; set; }
            public string Zip { get; set; }
            public string City { get; set; }
            public string CountryISO { get; set; }
        }
        #endregion
    }
}
