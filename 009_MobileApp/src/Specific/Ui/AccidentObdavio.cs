/*
 * Builds an accident-report page with a location label, a two-by-two grid of photo tiles and a
 * send button, then hands the collected data to native hooks for emailing. On appearing it asks
 * once for location permission, starts updates that reverse-geocode each position into the label,
 * and restores photos saved earlier as picture1.jpg to picture4.jpg. Tapping a tile stores its
 * number in imagePicked before the picker opens. PictureResult later uses that number to write the
 * returned bytes to a file and to the matching field. The email button sends those four byte
 * arrays with the location text, and PageDestroyedHook detaches every hook handler.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using static Xamarin.Essentials.Permissions;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using System.IO;
using FFImageLoading.Forms;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Helpers;
using MobileApp.Logic;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Resources;
using MobileApp.Ui;
using MobileApp.Ui.Container;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using MobileApp.Ui.Platform;
using MobileApp.Specific.Resources;

namespace MobileApp.Specific.Ui
{
    /// <summary>
    /// Implements IViewElementParent so child views can ask for width, parent id and type, and can
    /// receive scroll notifications. The location, media and email hooks come from
    /// DependencyService.
    /// </summary>
    public class AccidentObdavio : ContentPageExtended, IViewElementParent
    {
        private readonly StackLayoutDefault stack;
        private int maxHeightChanges;
        /// <summary>
        /// Stays -1 until StartUpdatingLocation returns an id; StopUserLocation passes that id back
        /// to stop the same session.
        /// </summary>
        private int deviceLocationInstance = -1;
        /// <summary>
        /// Non-null only while updates run. GetUserLocation tests for null to decide whether to
        /// start, and StopUserLocation sets it back to null.
        /// </summary>
        private IDeviceLocationHook deviceLocationHook;

        /// <summary>
        /// Created and subscribed on the first pick only, so PictureResult stays attached once
        /// however many tiles are tapped.
        /// </summary>
        private IDeviceMediaPickerHook deviceMediaPickerHook;
        private IDeviceEmailSendingHook deviceEmailSendedHook;
        private readonly LabelViewDefault locationLabel;
        private readonly DataContentPageElement contentPageElement;

        private readonly ScrollView scrollView;

        private readonly View emptyExpandableView;

        private readonly CachedImage image1, image2, image3, image4;

        /// <summary>
        /// Latest bytes for each tile. These are what the email sends; a field is null while its
        /// tile is empty or cleared.
        /// </summary>
        private byte[] image1Bytes, image2Bytes, image3Bytes, image4Bytes;

        // required not to multiply permission check popup when screen is resized
        private bool permissionRequested;

        // remember image ID to captureling return bytes
        private int imagePicked;

        /// <summary>
        /// Builds the whole view tree at once. Sizes come from DeviceWidth and colours from the
        /// page design style, so the layout is fixed for the page's lifetime.
        /// </summary>
        public AccidentObdavio(DataContentPageElement contentElement, bool isModal, PageAnimationType pageAnimation) : base(pageAnimation, contentElement)
        {
            // Null is rejected up front because the email address, subject, body, thanks message
            // and design style are all read from this element later.
            contentPageElement = contentElement ?? throw new ArgumentNullException(nameof(contentElement));
            IsModal = isModal;

            locationLabel = new LabelViewDefault
                (contentElement.DesignStylePageSafe())
            {
                Label = { Text = GlobalResources.LocationRetrieving, FontSize = UiConstants.DefaultTextSize },
                HeightRequest = 120
            };
            // Setting the minimum to the same 120 stops the stack from squeezing the label below
            // that height.
            locationLabel.MinimumHeightRequest = locationLabel.HeightRequest;

            scrollView = new ScrollView
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                Padding = new Thickness(0)
            };
            scrollView.Scrolled += ScrollViewScrolled;

            stack = new StackLayoutDefault
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Fill,
                Spacing = 20,
                Padding = new Thickness(20)
            };

            // 40 = horizontal margin, 10 = middle space
            int middleSpace = 10;
            // The cast happens before the integer halving. With DeviceWidth 360: (int)(360 - 40 -
            // 10) = 310, and 310 / 2 = 155, so each tile is 155 square.
            int imageWidth = (int)(UiHelper.DeviceWidth - 40 - middleSpace) / 2;
            // Integer division runs first: 155 / 4 = 38, times 3 = 114. Each caption therefore
            // starts 114 down its tile and is 155 - 114 = 41 high, covering the bottom strip.
            double textHeightRequest = imageWidth / 4 * 3;

            stack.Children.Add(locationLabel);

            RelativeLayout contentLayout = new RelativeLayout
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Fill,
                // container height = 2 images + 1 small space cause images are 1:1
                HeightRequest = middleSpace + 2 * imageWidth
            };

            // Tiles 1 to 4 use the same numbers that PictureResult and ReloadPendingPicture use
            // for file names and byte fields.
            image1 = DefaultImage(imageWidth);
            image2 = DefaultImage(imageWidth);
            image3 = DefaultImage(imageWidth);
            image4 = DefaultImage(imageWidth);
            // Each recognizer captures its own id, so a tap knows which tile it came from.
            image1.GestureRecognizers.Add(DefaultTapGesture(1));
            image2.GestureRecognizers.Add(DefaultTapGesture(2));
            image3.GestureRecognizers.Add(DefaultTapGesture(3));
            image4.GestureRecognizers.Add(DefaultTapGesture(4));

            // Tile 1 is top-left, 2 top-right, 3 bottom-left and 4 bottom-right; the second column
            // and the second row both start at imageWidth + 10.
            contentLayout.Children.Add(image1, Constraint.Constant(0), Constraint.Constant(0), Constraint.Constant(imageWidth), Constraint.Constant(imageWidth));
            contentLayout.Children.Add(image2, Constraint.Constant(imageWidth + middleSpace), Constraint.Constant(0), Constraint.Constant(imageWidth), Constraint.Constant(imageWidth));
            contentLayout.Children.Add(image3, Constraint.Constant(0), Constraint.Constant(imageWidth + middleSpace), Constraint.Constant(imageWidth), Constraint.Constant(imageWidth));
            contentLayout.Children.Add(image4, Constraint.Constant(imageWidth + middleSpace), Constraint.Constant(imageWidth + middleSpace), Constraint.Constant(imageWidth), Constraint.Constant(imageWidth));

            // Captions are added after the images, so they draw on top of them. The bottom-row
            // captions start at y = 10 + 155 + 114 = 279 in the 155 example.
            contentLayout.Children.Add(DefaultImageLabel(SpecificResourcesObdavio.AccidentLocation), Constraint.Constant(0), Constraint.Constant(textHeightRequest), Constraint.Constant(imageWidth), Constraint.Constant(imageWidth - textHeightRequest));
            contentLayout.Children.Add(DefaultImageLabel(SpecificResourcesObdavio.AccidentYourVehicle), Constraint.Constant(imageWidth + middleSpace), Constraint.Constant(textHeightRequest), Constraint.Constant(imageWidth), Constraint.Constant(imageWidth - textHeightRequest));
            contentLayout.Children.Add(DefaultImageLabel(SpecificResourcesObdavio.AccidentOtherVehicle), Constraint.Constant(0), Constraint.Constant(middleSpace + imageWidth + textHeightRequest), Constraint.Constant(imageWidth), Constraint.Constant(imageWidth - textHeightRequest));
            contentLayout.Children.Add(DefaultImageLabel(SpecificResourcesObdavio.AccidentPlate), Constraint.Constant(imageWidth + middleSpace), Constraint.Constant(middleSpace + imageWidth + textHeightRequest), Constraint.Constant(imageWidth), Constraint.Constant(imageWidth - textHeightRequest));

            stack.Children.Add(contentLayout);

            // send email button
            ButtonViewDefault sendEmailButton = new ButtonViewDefault(contentElement.DesignStylePageSafe())
            {
                Button = { Text = GlobalResources.SendEmail }
            };
            sendEmailButton.Button.Clicked += EmailButtonClicked;
            stack.Children.Add(sendEmailButton);

            // expandable child
            emptyExpandableView = UiHelper.EmptyExpandableView();
            stack.Children.Add(emptyExpandableView);

            // Counted after all four stack children are added, so here it is 4 * 2 = 8.
            maxHeightChanges = stack.Children.Count * 2;

            scrollView.Content = stack;
            Content = scrollView;
        }

        /// <summary>
        /// This is async void, so no task is returned to a caller. After the base call and the
        /// geolocation start, the four files are read one after another, which restores tiles from
        /// the files SavePendingPicture wrote.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Not awaited, because it is async void; the picture reloads below can begin before
            // the permission dialog has been answered.
            CheckPermissionAndStartGeoLocation();
            await ReloadPendingPicture(1);
            await ReloadPendingPicture(2);
            await ReloadPendingPicture(3);
            await ReloadPendingPicture(4);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Location updates are stopped whenever the page leaves the screen.
            StopUserLocation();
        }

        /// <summary>
        /// DependencyService.Get returns one shared instance per interface by default. Handlers
        /// left attached would keep calling into this page after it is gone, so all four hook
        /// handlers are removed here.
        /// </summary>
        protected override void PageDestroyedHook()
        {
            StopUserLocation();
            // picture result shouldn't be invoked anymore
            if (deviceMediaPickerHook != null)
            {
                deviceMediaPickerHook.PictureResult -= PictureResult;
            }
            if (deviceEmailSendedHook != null)
            {
                deviceEmailSendedHook.EmailSent -= EmailSent;
                deviceEmailSendedHook.EmailFailed -= EmailFailed;
                deviceEmailSendedHook.EmailCancelled -= EmailCanceled;
            }
        }

        private async void CheckPermissionAndStartGeoLocation()
        {
            // permissionRequested is only ever set to true, so the permission check and the start
            // of updates happen at most once per page instance, even when OnAppearing repeats.
            if (permissionRequested)
            {
                return;
            }
            permissionRequested = true;
            // The flag is set before the await, which makes a second call return early while the
            // first dialog is still open. If permission is refused, the label keeps its retrieving
            // text.
            if(await TelmerixHelper.CheckPermissions(new List<BasePlatformPermission>() {new LocationWhenInUse()}) == false)
            {
                return;
            }
            GetUserLocation();
        }

        private void GetUserLocation()
        {
            // The null check prevents a second subscription and a second update session.
            if (deviceLocationHook == null)
            {
                deviceLocationHook = DependencyService.Get<IDeviceLocationHook>();
                // The steps run in order: prepare, subscribe, then start. No update is raised
                // before LocationUpdated is attached.
                deviceLocationHook.PrepareLocation();
                deviceLocationHook.LocationUpdated += LocationUpdated;
                deviceLocationInstance = deviceLocationHook.StartUpdatingLocation();
            }
        }

        private void StopUserLocation()
        {
            if (deviceLocationHook != null)
            {
                // The handler is removed before stopping, so no late update reaches the page.
                // Clearing the field lets GetUserLocation start a new session.
                deviceLocationHook.LocationUpdated -= LocationUpdated;
                deviceLocationHook.StopUpdatingLocation(deviceLocationInstance);
                deviceLocationHook = null;
            }
        }

        public float MaximalWidth()
        {
            // Reports the full device width to children, not the width left inside the stack's
            // 20-point padding.
            return UiHelper.DeviceWidth;
        }

        public void ChildLoaded(int elementId)
        {
            //ignored
        }

        public int ParentElementId()
        {
            return contentPageElement.Id;
        }

        public int ParentElementType()
        {
            return contentPageElement.Type;
        }

        public bool ScrollEnabled()
        {
            return true;
        }

        /// <summary>
        /// UpdateLabel is started on the main thread. The OnlyOnFaulted continuation observes a
        /// faulted geocoding task, so its exception is absorbed and the label keeps its previous
        /// text.
        /// </summary>
        private void LocationUpdated(object sender, LocationEventArgs e)
        {
            // somewhere in Google stuff, we're sometimes not on the main thread here
            UiHelper.BeginInvokeOnMainThreadSafe(() => UpdateLabel(e.Latitude, e.Longitude).ContinueWith(t => { }, TaskContinuationOptions.OnlyOnFaulted));
        }

        private LabelViewDefault DefaultImageLabel(string title)
        {
            // Caption colours are the reverse of the button style: the background uses the
            // button's text colour and the text is white.
            return new LabelViewDefault(contentPageElement.DesignStylePageSafe())
            {
                Label =
                {
                    Text = title,
                    FontSize = SpecificUiConstants.ListItemSubtitleTextSize,
                    TextColor = Color.White,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                },
                BackgroundColor = DesignStyleHelper.ConvertFromHex(contentPageElement.DesignStylePageSafe().Button.TextColor)
            };
        }

        private CachedImage DefaultImage(int imageWidth)
        {
            // Each tile starts as the camera icon on the button background colour. AspectFit keeps
            // a whole photo visible inside the square.
            CachedImage imageView = new CachedImage()
            {
                Source = PlatformHelper.Picture("specific_obdavio_camera")
            };
            imageView.BackgroundColor = DesignStyleHelper.ConvertFromHex(contentPageElement.DesignStylePageSafe().Button.BackgroundColor);
            imageView.HeightRequest = imageWidth;
            imageView.WidthRequest = imageWidth;
            imageView.Aspect = Aspect.AspectFit;
            imageView.HorizontalOptions = LayoutOptions.Center;
            imageView.VerticalOptions = LayoutOptions.Start;
            imageView.CacheDuration = LogicConstants.ImageCacheForIconTimeSpan;
            return imageView;
        }

        private TapGestureRecognizer DefaultTapGesture(int imageId)
        {
            return new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    // Permissions are checked on every tap. The picker opens only when camera and
                    // storage write are both granted.
                    if (await TelmerixHelper.CheckPermissions(new List<BasePlatformPermission> { new Camera(), new StorageWrite() }))
                    {
                        PickImage(imageId);
                    }
                }),
                NumberOfTapsRequired = 1
            };
        }

        private async void PickImage(int imageId)
        {
            // remember image ID
            imagePicked = imageId;
            // Android shows an in-app sheet with take, select and clear options. Other platforms
            // go to the PickImage(object, EventArgs) overload, which calls the hook's
            // TakeOrSelectPicture directly.
            if (Device.RuntimePlatform == Device.Android)
            {
                await PickImageAction(null, null);
            }
            else
            {
                // Passing two nulls resolves to the PickImage(object, EventArgs) overload, not
                // back to this method.
                PickImage(null, null);
            }
        }

        private async Task<string> PickImageAction(object sender, EventArgs e)
        {
            // Shows an empty title, Cancel as the cancel button and no destructive button. The
            // result is then compared with the same resource strings.
            string decision = await NavigationState.NavigationPage.DisplayActionSheet(string.Empty, GlobalResources.Cancel, null, GlobalResources.PictureTake, GlobalResources.PictureSelect, GlobalResources.PictureClear);
            if (decision != GlobalResources.Cancel)
            {
                // Clear goes through PictureResult with null bytes. That deletes the stored file
                // and empties both the tile and its email bytes, without needing the picker hook.
                if (decision == GlobalResources.PictureClear)
                {
                    // deletes the file and update image view
                    PictureResult(null, new MediaPickerEventArgs((byte[])null));
                }
                else
                {
                    // Subscribed once, on first use. The picked result arrives later through
                    // PictureResult, which reads imagePicked to find the tile.
                    if (deviceMediaPickerHook == null)
                    {
                        deviceMediaPickerHook = DependencyService.Get<IDeviceMediaPickerHook>();
                        deviceMediaPickerHook.PictureResult += PictureResult;
                    }

                    // A result that matches neither option, such as null, only ensures the
                    // subscription and opens nothing.
                    if (decision == GlobalResources.PictureTake)
                    {
                        deviceMediaPickerHook.TakePicture(null);
                    }
                    else if (decision == GlobalResources.PictureSelect)
                    {
                        deviceMediaPickerHook.SelectPicture();
                    }
                }
            }
            return decision;
        }

        private async Task<bool> UpdateLabel(double latitude, double longitude)
        {
            // If the geocoder returns no address, First throws. The task then faults and the
            // continuation in LocationUpdated absorbs it.
            Position position = new Position(latitude, longitude);
            IEnumerable<string> addresses = await new Geocoder().GetAddressesForPositionAsync(position);
            // Three lines joined with \r\n: the address, "Latitude: value" and "Longitude: value",
            // each coordinate rounded to GpsPositionRoundedDecimals. EmailButtonClicked turns each
            // \r\n into <br />.
            StringBuilder builder = new StringBuilder(addresses.First()).Append("\r\n");
            builder.Append(GlobalResources.Latitude).Append(": ").Append(Math.Round(latitude, UiConstants.GpsPositionRoundedDecimals)).Append("\r\n");
            builder.Append(GlobalResources.Longitude).Append(": ").Append(Math.Round(longitude, UiConstants.GpsPositionRoundedDecimals)).Append("\r\n");
            locationLabel.Label.Text = builder.ToString();
            return true;
        }

        /// <summary>
        /// Save a captured image into a temp image for emailing
        /// </summary>
        /// <param name="imagePicked"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        private static async Task SavePendingPicture(int imagePicked, byte[] content)
        {
            // Named by tile id, for example picture3.jpg for tile 3; ReloadPendingPicture reads
            // the same name.
            string fileName = "picture" + imagePicked + ".jpg";

            IFileSystemHook fileSystemHook = DependencyService.Get<IFileSystemHook>();
            // An existing file is always deleted and is rewritten only for non-null content, so
            // null means clear. A missing file is written only for non-null content, and null does
            // nothing.
            if (fileSystemHook.Exists(string.Empty, fileName))
            {
                await fileSystemHook.DeleteFileAsync(string.Empty, fileName);
                if (content != null)
                {
                    await fileSystemHook.WriteBinaryAsync(string.Empty, fileName, content);
                }
            }
            else if (content != null)
            {
                await fileSystemHook.WriteBinaryAsync(string.Empty, fileName, content);
            }
        }

        private async Task ReloadPendingPicture(int imageIndex)
        {
            // Uses the same naming as SavePendingPicture.
            string fileName = "picture" + imageIndex + ".jpg";

            IFileSystemHook fileSystemHook = DependencyService.Get<IFileSystemHook>();
            if (fileSystemHook.Exists(string.Empty, fileName))
            {
                byte[] content = await fileSystemHook.ReadBinaryAsync(string.Empty, fileName);
                // A null or zero-length read leaves the tile's current source and bytes untouched.
                if (content == null || content.Length == 0)
                {
                    return;
                }
                // Indexes outside 1 to 4 match no case and change nothing. The FromStream factory
                // builds a new MemoryStream over the same array each time the image loads.
                switch (imageIndex)
                {
                    case 1:
                        image1Bytes = content;
                        image1.Source = ImageSource.FromStream(() => new MemoryStream(content));
                        break;
                    case 2:
                        image2Bytes = content;
                        image2.Source = ImageSource.FromStream(() => new MemoryStream(content));
                        break;
                    case 3:
                        image3Bytes = content;
                        image3.Source = ImageSource.FromStream(() => new MemoryStream(content));
                        break;
                    case 4:
                        image4Bytes = content;
                        image4.Source = ImageSource.FromStream(() => new MemoryStream(content));
                        break;
                }
            }
        }

        private void PickImage(object sender, EventArgs e)
        {
            // Uses the same one-time lazy subscription as PickImageAction. Whichever path runs
            // first attaches the handler, and the other reuses it.
            if (deviceMediaPickerHook == null)
            {
                deviceMediaPickerHook = DependencyService.Get<IDeviceMediaPickerHook>();
                deviceMediaPickerHook.PictureResult += PictureResult;
            }
            deviceMediaPickerHook.TakeOrSelectPicture(false, false, false, 1);
        }

        /// <summary>
        /// The file is saved or deleted first, then the field and tile chosen by imagePicked are
        /// updated. Non-empty bytes replace both; null or empty bytes clear both. An empty array is
        /// still written as a zero-length file, which ReloadPendingPicture then skips.
        /// </summary>
        private async void PictureResult(object sender, MediaPickerEventArgs e)
        {
            await SavePendingPicture(imagePicked, e.PictureBytes);
            if (e.PictureBytes != null && e.PictureBytes.Length > 0)
            {
                if (imagePicked == 1)
                {
                    image1Bytes = e.PictureBytes;
                    image1.Source = ImageSource.FromStream(() => new MemoryStream(e.PictureBytes));
                }
                else if (imagePicked == 2)
                {
                    image2Bytes = e.PictureBytes;
                    image2.Source = ImageSource.FromStream(() => new MemoryStream(e.PictureBytes));
                }
                else if (imagePicked == 3)
                {
                    image3Bytes = e.PictureBytes;
                    image3.Source = ImageSource.FromStream(() => new MemoryStream(e.PictureBytes));
                }
                else if (imagePicked == 4)
                {
                    image4Bytes = e.PictureBytes;
                    image4.Source = ImageSource.FromStream(() => new MemoryStream(e.PictureBytes));
                }
            }
            // reset display image
            else 
            {
                if (imagePicked == 1)
                {
                    image1Bytes = null;
                    // Source becomes null, so the tile shows only its background colour rather
                    // than the camera icon set in DefaultImage.
                    image1.Source = null;
                }
                else if (imagePicked == 2)
                {
                    image2Bytes = null;
                    image2.Source = null;
                }
                else if (imagePicked == 3)
                {
                    image3Bytes = null;
                    image3.Source = null;
                }
                else if (imagePicked == 4)
                {
                    image4Bytes = null;
                    image4.Source = null;
                }
            }
        }

        /// <summary>
        /// Sends to the single address from the page element, with empty CC and BCC lists. If no
        /// position has been geocoded yet, the body carries the retrieving text.
        /// </summary>
        private void EmailButtonClicked(object sender, EventArgs e)
        {
            List<string> recipients = new List<string>();
            List<string> ccs = new List<string>();
            List<string> bccs = new List<string>();
            recipients.Add(contentPageElement.Email);

            StringBuilder htmlBodyBuilder = new StringBuilder();
            htmlBodyBuilder.Append(contentPageElement.EmailBody);
            // The location text follows EmailBody directly, with no separator between them.
            htmlBodyBuilder.Append(locationLabel.Label.Text.Replace("\r\n", "<br />"));
            string subject = contentPageElement.EmailSubject;

            // Subscribed on the first click only; later clicks reuse the hook and its handlers.
            if (deviceEmailSendedHook == null)
            {
                deviceEmailSendedHook = DependencyService.Get<IDeviceEmailSendingHook>();
                deviceEmailSendedHook.EmailSent += EmailSent;
                deviceEmailSendedHook.EmailFailed += EmailFailed;
                deviceEmailSendedHook.EmailCancelled += EmailCanceled;
            }

            // All four byte fields are passed as they are, null for empty tiles. The outcome comes
            // back through EmailSent, EmailFailed or EmailCancelled.
            deviceEmailSendedHook.SendEmailAccidentObdavio( // send email in native code
                recipients,
                ccs,
                bccs,
                subject,
                image1Bytes,
                image2Bytes,
                image3Bytes,
                image4Bytes,
                htmlBodyBuilder.ToString());
        }

        private void EmailSent(object sender, EventArgs e)
        {
            // The alert task is not awaited, so the handler returns while the alert is still
            // showing.
            NavigationState.NavigationPage.DisplayAlert(null, contentPageElement.ThanksMessage, GlobalResources.Ok);
        }

        private void EmailFailed(object sender, EventArgs e)
        {
            NavigationState.NavigationPage.DisplayAlert(null, GlobalResources.EmailSendingFailed, GlobalResources.Ok);
        }

        private void EmailCanceled(object sender, EventArgs e)
        {
            NavigationState.NavigationPage.DisplayAlert(null, GlobalResources.EmailSendingCancelled, GlobalResources.Ok);
        }

        /// <summary>
        /// Relays each scroll only to direct stack children that implement IViewElementChild; the
        /// tiles inside contentLayout are not visited.
        /// </summary>
        private void ScrollViewScrolled(object sender, ScrolledEventArgs e)
        {
            foreach (View child in stack.Children)
            {
                if (child is IViewElementChild)
                    ((IViewElementChild) child).ScrollViewScrolled();
            }
        }
    }
}
