/*
 * Shows a camera barcode scanner inside a padded, styled grid. An optional background image, a
 * rescan button and an optional torch button sit in layers above it. After a non-empty detection,
 * the handler stops scanning and may play a sound and vibrate. It then either opens a linked page,
 * with the scanned value formatted into that page's URL, or stores the value in the static
 * LastScan and pops the page. A half-second dispatcher timer turns detection back on once
 * PageActivatedAfterChildPop clears disableDetection, and it reapplies the torch. The scanner view
 * joins the grid only after a parent is set and camera permission is granted; PageDestroyed or
 * losing the parent stops the timer.
 */
#nullable disable

namespace MobileApp.Ui.Elements;

public partial class BarecodeReaderElement : ContentView, IElementParentPageEvent
{
    DataContentPageElement element;
    IViewElementParent parent;
    CameraBarcodeReaderView scanner;
    ButtonDefault rescanButton;
    /// <summary>
    /// Copy of the static ForcePageIdAfterScan taken at construction. When nonzero, it replaces
    /// element.LinkedPageId as the target, and the scan handler pops to root instead of popping one
    /// page.
    /// </summary>
    int forcePageIdAfterScan;
    /// <summary>
    /// Shared by every instance, so a reader built later that shows the flashlight button turns the
    /// torch back on through the timer tick or AppearedHook.
    /// </summary>
    static volatile bool isTorchOn;
    bool torchActivationVisible;
    ImageButton flashLightButton;
    readonly INavigation navigation;
    IDispatcherTimer timer;
    /// <summary>
    /// Starts true so the timer does not restart detection by itself. It is cleared only in
    /// PageActivatedAfterChildPop and set again by each scan or by PageDestroyed.
    /// </summary>
    bool disableDetection = true;
    Grid grid;
    /// <summary>
    /// Set the first time Parent becomes null, so a second null-parent call to OnParentSet returns
    /// early.
    /// </summary>
    bool isDestroyed;

    /// <summary>
    /// When set, each successful scan plays this element's sound through AudioElement and vibrates
    /// for 500 ms.
    /// </summary>
    public static DataContentPageElement AudioScan { get; set; }

    // Last barecode scanned
    public static string LastScan { get; set; }
    /// <summary>
    /// Read and reset to 0 by the next constructor, so the forced page applies to exactly one
    /// reader instance.
    /// </summary>
    public static int ForcePageIdAfterScan { get; set; }

    public BarecodeReaderElement(INavigation navigation, IViewElementParent parent, DataContentPageElement element)
    {
        ArgumentNullException.ThrowIfNull(element);

        this.navigation = navigation;
        this.forcePageIdAfterScan = ForcePageIdAfterScan;
        ForcePageIdAfterScan = 0;
        this.parent = parent;
        this.element = element;

        BuildLayout(element);
    }

    void BuildLayout(DataContentPageElement element)
    {
        DesignStylePage designStylePage = element.DesignStylePageSafe();

        grid = new Grid
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            ColumnDefinitions = new()
            {
                new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star),
                },
            },
            RowDefinitions = new()
            {
                new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star),
                },
            },
            BackgroundColor = DesignStyleHelper.ConvertFromHex(designStylePage.Background.BackgroundColor),
        };

        grid.Padding = new Thickness(designStylePage.Padding.Left, designStylePage.Padding.Top, designStylePage.Padding.Right, designStylePage.Padding.Bottom);

        List<ZXing.BarcodeFormat> _barcodePossibleFormats = [];

        string[] barcodePossibleFormatsTmp = [];

        if (!string.IsNullOrEmpty(element.BarcodePossibleFormats))
        {
            // For example, "4,16" splits into two entries, and "4,,16" gives the same two because
            // empty entries are dropped.
            barcodePossibleFormatsTmp = element.BarcodePossibleFormats.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }

        foreach (string f in barcodePossibleFormatsTmp)
        {
            // Each entry is parsed as a decimal integer and cast to a format value; a non-numeric
            // entry makes Convert.ToInt32 throw here.
            _barcodePossibleFormats.Add((ZXing.BarcodeFormat)Convert.ToInt32(f));
        }

        ZXing.Net.Maui.BarcodeReaderOptions options = new()
        {
            AutoRotate = true,
            Formats = ListToFormat(_barcodePossibleFormats),
            TryHarder = LogicHelper.IsCurrentPlatformiOS ? true : false,
        };

        scanner = new CameraBarcodeReaderView
        {
            Options = options,
            HorizontalOptions = LayoutOptions.Start,
            VerticalOptions = LayoutOptions.Start,
            AutomationId = "zxingScannerView",
            HeightRequest = UiHelper.DeviceHeight,
            WidthRequest = UiHelper.DeviceWidth,
            Margin = new Thickness(0, 0, 0, 0),
        };

        scanner.BarcodesDetected += (sender, e) =>
        {
            // Repeated detections inside the double-tap window are ignored, so one barcode is not
            // handled twice.
            if (!DoubleTapChecker.CheckDoubleTap())
            {
                return;
            }

            if (e.Results == null || e.Results.Length == 0)
            {
                return;
            }

            // Stop detection
            disableDetection = true;
            // Turning IsDetecting off also makes the rescan button visible through its inverse
            // binding.
            scanner.IsDetecting = false;

            UiHelper.BeginInvokeOnMainThreadSafe(async () =>
            {
                // Audio feedback
                if (AudioScan != null)
                {
                    await AudioElement.PlaySound(AudioScan);
                    Vibration.Default.Vibrate(TimeSpan.FromMilliseconds(500));
                }

                // Redirection vers une page ?
                int linkedPageId = forcePageIdAfterScan == 0 ? element.LinkedPageId : forcePageIdAfterScan;

                // Example: with forcePageIdAfterScan 0 and LinkedPageId 0, control goes to the
                // else branch, which keeps the value in LastScan and pops back to the caller.
                if (linkedPageId != 0)
                {
                    // A forced target clears the whole stack. Otherwise this page is popped only
                    // when it is hosted by a ContentPageExtended and has no noclose tag.
                    if (forcePageIdAfterScan != 0)
                    {
                        await this.navigation.PopToRootAsync();
                    }
                    else if (parent is ContentPageExtended && !PageShouldNotClose)
                    {
                        // Pop this barcode scan page
                        await this.navigation.PopAsync();
                    }

                    // Push linked Page
                    DataContentBasePageOrElement linkedPageOrDataContent = DataContentSearchHelper.GetDataContentPageElementFromId(LogicState.CurrentDataContent, linkedPageId);

                    if (linkedPageOrDataContent != null && linkedPageOrDataContent.PageOrElementFound)
                    {
                        if (linkedPageOrDataContent.Page != null && linkedPageOrDataContent.Page.Element != null)
                        {
                            // Build url element
                            if (!string.IsNullOrEmpty(linkedPageOrDataContent.Page.Element.Url))
                            {
                                string urlPathLocalTemplate = linkedPageOrDataContent.Page.Element.Url;
                                // Stays empty when no account is set, so the {1} placeholder
                                // becomes an empty string.
                                string email = string.Empty;

                                if (Settings.Account != null)
                                {
                                    email = Settings.Account.Email;
                                }

                                // The template's {0} receives the first result and {1} the account
                                // email, both URL-encoded. For example, "…?code={0}&u={1}" with
                                // scan "A B" and no account gives "…?code=A+B&u=".
                                string urlPathLocal = string.Format(CultureInfo.InvariantCulture, urlPathLocalTemplate, WebUtility.UrlEncode(e.Results[0].Value), WebUtility.UrlEncode(email));
                                linkedPageOrDataContent.Page.Element.UrlFormatted = urlPathLocal;
                            }

                            // Searches for the page by id again and pushes it; the formatted URL
                            // was stored on the found element just before.
                            await NavigationHelper.FindAndPushMatchingPage(navigation, linkedPageId, true);
                        }
                        else if (linkedPageOrDataContent.Page != null)
                        {
                            // Only device page, non TXT
                            await NavigationHelper.PrepareAndPushPage(this.navigation, linkedPageOrDataContent.Page, null, null, isModal: true);
                        }
                    }
                }
                else
                {
                    // The static LastScan lets the page that opened this reader read the value
                    // after the pop.
                    LastScan = e.Results[0].Value;
                    await this.navigation.PopAsync();
                }
            });
        };

        // Background image

        if (!string.IsNullOrEmpty(element.Image))
        {
            View backgroundImage = UiHelper.BuildImage(Path.GetFileName(element.Image), element.Image, Aspect.AspectFill);
            backgroundImage.VerticalOptions = LayoutOptions.Fill;
            backgroundImage.HorizontalOptions = LayoutOptions.Fill;
            // Layering: the background image sits at scanner+1, the rescan button at +2 and the
            // flashlight at +3, so each control is drawn above the camera preview.
            backgroundImage.ZIndex = this.scanner.ZIndex + 1;

            grid.Add(backgroundImage, 0, 0);
        }

        // Rescan button

        rescanButton = new ButtonDefault(designStylePage)
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.End,
            ZIndex = this.scanner.ZIndex + 2,
            Text = GlobalResources.ScanContinue,
        };
        rescanButton.Clicked += (sender, e) =>
        {
            // Detection restarts only on this click or in PageActivatedAfterChildPop;
            // disableDetection stays unchanged.
            this.scanner.IsDetecting = true;
        };

        rescanButton.BindingContext = scanner;
        // The button is shown exactly while the scanner is not detecting, so it appears after each
        // scan and hides once the user resumes.
        rescanButton.SetBinding(IsVisibleProperty, new Binding(nameof(this.scanner.IsDetecting), converter: new InverseConverter()));

        grid.Add(rescanButton, 0, 0);

        // Flashlight

        if (element.Tags != null)
        {
            // This tag must match exactly, unlike the noclose tag, which is matched by prefix and
            // ignores case.
            if (element.Tags.Any(t => t == "barcodereader.showflashlight"))
            {
                torchActivationVisible = true;

                // The background uses the button background colour when its luminosity is below
                // 0.6, and otherwise the button text colour.
                flashLightButton = new ImageButton
                {
                    HeightRequest = 50,
                    WidthRequest = 50,
                    CornerRadius = 25,
                    Margin = new Thickness(0, 10, 10, 0),
                    Aspect = Aspect.AspectFit,
                    BackgroundColor = DesignStyleHelper.ConvertFromHex(element.DesignStylePageSafe().Button.BackgroundColor).GetLuminosity() < 0.6 ? DesignStyleHelper.ConvertFromHex(element.DesignStylePageSafe().Button.BackgroundColor) : DesignStyleHelper.ConvertFromHex(element.DesignStylePageSafe().Button.TextColor),
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Start,
                    Source = "flashlight",
                    ZIndex = this.scanner.ZIndex + 3,
                };

                grid.Add(flashLightButton, 0, 0);

                flashLightButton.Clicked += (sender, e) =>
                {
                    if (!DoubleTapChecker.CheckDoubleTap())
                    {
                        return;
                    }

                    try
                    {
                        // On iOS, the view's torch is set from the shared flag rather than from
                        // its own state; other platforms toggle the view's own state. Any
                        // exception in either path is swallowed, and then the shared flag is not
                        // flipped.
                        if (LogicHelper.IsCurrentPlatformiOS)
                        {
                            if (isTorchOn)
                            {
                                this.scanner.IsTorchOn = false;
                            }
                            else
                            {
                                this.scanner.IsTorchOn = true;
                            }
                        }
                        else
                        {
                            this.scanner.IsTorchOn = !this.scanner.IsTorchOn;
                        }

                        // The shared flag is flipped after the view change, so the timer and
                        // AppearedHook keep the torch on while it is true.
                        isTorchOn = !isTorchOn;
                    }
                    catch (Exception)
                    {
                    }
                };
            }
        }

        // Timer

        timer = Microsoft.Maui.Controls.Application.Current.Dispatcher.CreateTimer();
        timer.Interval = TimeSpan.FromSeconds(0.5);
        timer.Tick += (s, e) =>
        {
            UiHelper.BeginInvokeOnMainThreadSafe(() =>
            {
                // A local copy is taken because PageDestroyed can set scanner to null between
                // ticks.
                var localView = scanner;

                if (localView != null)
                {
                    if (!disableDetection)
                    {
                        localView.IsDetecting = true;
                    }

                    if (isTorchOn && torchActivationVisible)
                    {
                        localView.IsTorchOn = true;
                    }
                }
            });
        };
        timer.Start();

        // Content

        Content = grid;
    }

    protected override void OnParentSet()
    {
        // The first time Parent becomes null, the element is marked destroyed and the timer is
        // stopped. A repeated null is ignored by the early return.
        if (Parent == null)
        {
            // IOS - Dispose contentView with Microsoft Modal Pages ! And then call OnParentSet !!!
            if (this.isDestroyed)
            {
                return;
            }

            this.isDestroyed = true;
        }

        if (Parent == null)
        {
            // Destroy timer
            if (timer != null)
            {
                timer.Stop();
                timer = null;
            }
        }
        else
        {
            // The camera view is added lazily and only once, after the camera permission check
            // succeeds. If permission is refused, a toast is shown and no scanner appears.
            if (scanner != null && !grid.Children.Contains(scanner))
            {
                UiHelper.BeginInvokeOnMainThreadSafe(async () =>
                {
                    var isPermissionGranted = await TelmerixHelper.CheckPermissions([new Permissions.Camera()]);

                    if (isPermissionGranted)
                    {
                        grid.Add(scanner, 0, 0);
                    }
                    else
                    {
                        DependencyService.Get<INotificationHook>()?.SendToast(GlobalResources.CameraPermissionMissing);
                    }
                });
            }
        }
    }

    /// <summary>
    /// Combines the flags with bitwise OR. For example, 4 and 16 give 20, and an empty list gives
    /// 0.
    /// </summary>
    static ZXing.Net.Maui.BarcodeFormat ListToFormat(List<ZXing.BarcodeFormat> listOfFormats)
    {
        int result = 0;
        foreach (var format in listOfFormats)
        {
            result |= (int)format;
        }
        return (ZXing.Net.Maui.BarcodeFormat)result;
    }

    /// <summary>
    /// Called when a child page pops back to this one. It permanently re-enables detection, so the
    /// timer keeps it on from then on.
    /// </summary>
    public void PageActivatedAfterChildPop()
    {
        if (scanner != null)
        {
            this.disableDetection = false;
            scanner.IsDetecting = true;
        }
    }

    /// <summary>
    /// Releases the camera that the scanner's platform view holds: its handler is disconnected.
    /// </summary>
    static void ReleaseBarcodeView(CameraBarcodeReaderView view) => view?.Handler?.DisconnectHandler();

    /// <summary>
    /// On Android, the scanner is removed from the grid and its handler disconnected; on iOS, only
    /// the torch is switched off. Both platforms stop the timer, hide the flashlight button and
    /// drop the scanner. The shared isTorchOn is not reset, so the next reader restores the torch.
    /// All exceptions are swallowed.
    /// </summary>
    public void PageDestroyed()
    {
        try
        {
            // Stop scan
            if (LogicHelper.IsCurrentPlatformAndroid && scanner != null)
            {
                this.disableDetection = true;
                scanner.IsDetecting = false;

                if (Content is Grid grid)
                {
                    grid.Children.Remove(this.scanner);
                }

                ReleaseBarcodeView(scanner);
                scanner = null;
            }

            if (LogicHelper.IsCurrentPlatformiOS && scanner != null)
            {
                if (isTorchOn && this.torchActivationVisible)
                {
                    scanner.IsTorchOn = false;
                }
            }

            if (flashLightButton != null)
            {
                this.flashLightButton.IsVisible = false;
            }

            // Destroy timer
            if (timer != null)
            {
                timer.Stop();
                timer = null;
            }

            scanner = null;
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Reapplies the torch when the page reappears. Any failure, including a null scanner after
    /// PageDestroyed, is swallowed.
    /// </summary>
    public void AppearedHook()
    {
        try
        {
            if (isTorchOn && torchActivationVisible)
            {
                scanner.IsTorchOn = true;
            }
        }
        catch (Exception)
        {
        }
    }

    private bool PageShouldNotClose
    {
        get
        {
            bool shouldNotClose = false;

            if (element.Tags != null)
            {
                // Any tag that starts with the prefix counts, in any letter case; for example,
                // "BarcodeReader.NoClose.x" matches.
                if (element.Tags.Any(t => t.StartsWith("barcodereader.noclose", StringComparison.OrdinalIgnoreCase)))
                {
                    shouldNotClose = true;
                }
            }

            return shouldNotClose;
        }
    }
}
