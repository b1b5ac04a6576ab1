/*
 * Hosts a ZXing camera scanner in a one-cell grid, with an optional overlay image, a "continue
 * scanning" button and an optional torch button stacked over it in the same cell. The constructor
 * takes the one-shot static ForcePageIdAfterScan, then BuildLayout wires the scan handler. On a
 * scan the handler stops the scanner and either opens a linked page (filling its URL with the
 * scanned text) or stores the text in the static LastScan and pops back. Scanning starts half a
 * second after layout through a one-shot timer. The page lifecycle hooks resume scanning, release
 * the scanner on Android and restore or turn off the torch, whose on/off state is a static field
 * shared by every instance.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Plugin.Vibrate;
using Xamarin.Essentials;
using Xamarin.Forms;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Helpers;
using MobileApp.Ui.Container;
using MobileApp.Ui.Converters;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using MobileApp.Resources;
using ZXing;
using ZXing.Mobile;
using ZXing.Net.Mobile.Forms;
using static MobileApp.Helpers.NavigationHelper;
using MobileApp.Ui.DefaultView;

namespace MobileApp.Ui.ViewElement
{
    public class BarecodeReaderElement : ContentView, IElementParentPageEvent
    {
        private DataContentPageElement element = null;
        private IViewElementParent parent = null;
        private ZXingScannerView scanner = null;
        private ButtonViewDefault rescanButton = null;
        private int forcePageIdAfterScan;
        /// <summary>
        /// Static, so a newly built reader sees the torch state left by the previous one and can
        /// switch the torch back on.
        /// </summary>
        private static volatile bool isTorchOn = false;
        /// <summary>
        /// Set only when the flashlight tag is present; every automatic torch re-enable checks it,
        /// so readers without the button never light the torch.
        /// </summary>
        private bool torchActivationVisible = false;
        private ImageButton flashLightButton;

        /// <summary>
        /// When non-null, played with a 500 ms vibration after each scan.
        /// </summary>
        public static DataContentPageElement AudioScan { get; set; }
        /// <summary>
        /// Written only when no page is linked, just before the reader pops, so the page below can
        /// read the result.
        /// </summary>
        public static string LastScan { get; set; }
        public static int ForcePageIdAfterScan { get; set; }

        public BarecodeReaderElement(IViewElementParent parent, DataContentPageElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            // The value is copied and then reset, so a forced target applies only to the next
            // reader built. If it is set to 42, that reader pops to root and opens page 42 after a
            // scan, and the following reader falls back to the element's LinkedPageId.
            forcePageIdAfterScan = ForcePageIdAfterScan;
            ForcePageIdAfterScan = 0;

            this.parent = parent;
            this.element = element;

            BuildLayout(element);
        }

        /// <summary>
        /// Because this is async void and awaits the overlay image, the constructor returns before
        /// Content is assigned at the end.
        /// </summary>
        private async void BuildLayout(DataContentPageElement element)
        {
            Grid layout = new Grid()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) },
                },
                BackgroundColor = DesignStyleHelper.ConvertFromHex(element.DesignStylePageSafe().Background.BackgroundColor),
                Padding = new Thickness(element.DesignStylePageSafe().Padding.Left, element.DesignStylePageSafe().Padding.Top, element.DesignStylePageSafe().Padding.Right, element.DesignStylePageSafe().Padding.Bottom)
            };

            IList<BarcodeFormat> possibleFormats = new List<BarcodeFormat>();
            // BarcodePossibleFormats holds comma-separated integer codes cast to BarcodeFormat,
            // and empty entries are skipped; "1,,8" yields two formats with values 1 and 8. A
            // non-numeric entry makes Convert.ToInt32 throw.
            foreach (string possibleFormat in this.element.BarcodePossibleFormats.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                possibleFormats.Add((BarcodeFormat)Convert.ToInt32(possibleFormat));
            }

            MobileBarcodeScanningOptions options = new MobileBarcodeScanningOptions
            {
                AutoRotate = true,
                PossibleFormats = possibleFormats
            };

            if (Device.RuntimePlatform == Device.iOS)
            {
                // On iOS only, the camera resolution is picked by
                // CameraResolutionSelectorDelegate.
                options.CameraResolutionSelector = CameraResolutionSelectorDelegate;
            }

            scanner = new ZXingScannerView
            {
                AutomationId = "zxingScannerView",
                HeightRequest = UiHelper.DeviceHeight,
                WidthRequest = UiHelper.DeviceWidth,
                Options = options,
                Margin = new Thickness(0, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start
            };
            scanner.OnScanResult += (result) =>
            {
                // Scanning stops at once so one barcode is not reported again while navigation
                // runs; this also shows the rescan button through its inverse binding.
                scanner.IsScanning = false;
                scanner.IsAnalyzing = false;

                // Navigation and UI work are marshalled to the main thread from the scan callback.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (AudioScan != null)
                    {
                        await AudioElement.PlaySound(AudioScan);
                        CrossVibrate.Current.Vibration(TimeSpan.FromMilliseconds(500));
                    }

                    // A forced page id wins over the element's LinkedPageId, and zero means "none"
                    // in both.
                    int linkedPageId = forcePageIdAfterScan == 0 ? this.element.LinkedPageId : forcePageIdAfterScan;
                    if (linkedPageId != 0)
                    {
                        ContentPageExtended pe = parent as ContentPageExtended;
                        // A forced target clears the whole stack down to root first. Otherwise the
                        // reader is popped only when its parent is a modal ContentPageExtended and
                        // no noclose tag is set.
                        if (forcePageIdAfterScan != 0)
                        {
                            await NavigationState.NavigationPage.PopToRootAsync();
                        }
                        else if (pe != null && pe.IsModal && PageShouldNotClose == false)
                        {
                            await NavigationState.NavigationPage.Navigation.PopAsync();
                        }

                        DataContentBasePageOrElement content = DataContentSearchHelper.GetDataContentPageElementFromId(Logic.LogicState.CurrentDataContent, linkedPageId);
                        if (content != null && content.PageOrElementFound == true)
                        {
                            if (content.Page != null && content.Page.Element != null)
                            {
                                if (!string.IsNullOrEmpty(content.Page.Element.Url))
                                {
                                    string referer = string.Empty;
                                    if (Settings.Account != null)
                                    {
                                        referer = Settings.Account.Email;
                                    }
                                    // The page URL is a format string: {0} gets the scanned text
                                    // and {1} the account email, or empty without an account, both
                                    // URL-encoded. With "?code={0}&from={1}" and text "A B" and no
                                    // account, the result is "?code=A+B&from=".
                                    content.Page.Element.UrlFormatted = string.Format(CultureInfo.InvariantCulture, content.Page.Element.Url, WebUtility.UrlEncode(result.Text), WebUtility.UrlEncode(referer));
                                }

                                // A page with an element is pushed by id; a page without one is
                                // prepared and pushed directly below.
                                await NavigationHelper.FindAndPushMatchingPage(linkedPageId, PageAnimationType.Default);
                            }
                            else if (content.Page != null)
                            {
                                await NavigationHelper.PrepareAndPushPage(content.Page, null, null);
                            }
                        }
                    }
                    else
                    {
                        // With no linked page, the result is handed back through LastScan.
                        LastScan = result.Text;
                        await NavigationState.NavigationPage.Navigation.PopAsync();
                    }
                });
            };

            // Every child goes into cell (0,0), so each one added later is drawn over the scanner.
            layout.Children.Add(scanner, 0, 0);

            if (!string.IsNullOrEmpty(this.element.Image))
            {
                var imageScan = await UiHelper.BuildImage(Path.GetFileName(element.Image), element.Image, Aspect.AspectFill);
                imageScan.VerticalOptions = LayoutOptions.FillAndExpand;
                imageScan.HorizontalOptions = LayoutOptions.FillAndExpand;
                layout.Children.Add(imageScan, 0, 0);
            }

            rescanButton = new ButtonViewDefault(this.element.DesignStylePageSafe())
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.End,
            };
            rescanButton.Button.Text = GlobalResources.ScanContinue;
            rescanButton.Button.Clicked += (sender, e) =>
            {
                scanner.IsScanning = true;
                scanner.IsAnalyzing = true;
            };
            rescanButton.BindingContext = scanner;
            // The button is bound to the scanner's IsScanning through an inverse converter. It is
            // visible only while scanning is stopped, and a click resumes scanning and hides it
            // again.
            rescanButton.SetBinding(IsVisibleProperty, new Binding("IsScanning", BindingMode.Default, new InverseConverter()));

            layout.Children.Add(rescanButton, 0, 0);

            // The tag must match exactly and case-sensitively, unlike the noclose check, which
            // compares a prefix ignoring case.
            if (this.element.Tags != null && this.element.Tags.Any(t => t == "barcodereader.showflashlight"))
            {
                torchActivationVisible = true;

                // The button background uses the style's button background when its luminosity is
                // below 0.6, and otherwise the button text colour; a background of luminosity 0.8
                // gives the text colour.
                flashLightButton = new ImageButton
                {
                    HeightRequest = 50,
                    WidthRequest = 50,
                    CornerRadius = 25,
                    Padding = 5,
                    Margin = new Thickness(0, 10, 10, 0),
                    Aspect = Aspect.AspectFit,
                    BackgroundColor = DesignStyleHelper.ConvertFromHex(element.DesignStylePageSafe().Button.BackgroundColor).Luminosity < 0.6 ? DesignStyleHelper.ConvertFromHex(element.DesignStylePageSafe().Button.BackgroundColor) : DesignStyleHelper.ConvertFromHex(element.DesignStylePageSafe().Button.TextColor),
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Start,
                    Source = "flashlight"
                };
                layout.Children.Add(flashLightButton, 0, 0);

                flashLightButton.Clicked += async (sender, e) =>
                {
                    // When CheckDoubleTap returns false the click is dropped.
                    if (DoubleTapChecker.CheckDoubleTap() == false)
                    {
                        return;
                    }

                    try
                    {
                        // iOS drives the torch through Xamarin.Essentials Flashlight; other
                        // platforms toggle the scanner's own IsTorchOn.
                        if (Device.RuntimePlatform == Device.iOS)
                        {
                            if (isTorchOn)
                            {
                                await Flashlight.TurnOffAsync();
                            }
                            else
                            {
                                await Flashlight.TurnOnAsync();
                            }
                        }
                        else
                        {
                            scanner.IsTorchOn = !scanner.IsTorchOn;
                        }

                        // The shared flag flips only after the platform call returns. If the call
                        // throws, the exception is swallowed and the flag keeps its value.
                        isTorchOn = !isTorchOn;
                    }
                    catch (Exception)
                    {
                    }
                };
            }

            // This one-shot start, half a second after layout, also switches the torch back on
            // when it was left on and the button is shown.
            Device.StartTimer(TimeSpan.FromSeconds(0.5), () =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // The scanner can already be null here if PageDestroyed ran on Android before
                    // the timer fired.
                    if (scanner != null)
                    {
                        scanner.IsScanning = true;
                        scanner.IsAnalyzing = true;

                        if (isTorchOn == true && torchActivationVisible == true)
                        {
                            if (Device.RuntimePlatform == Device.iOS)
                            {
                                await Flashlight.TurnOnAsync();
                            }
                            else
                            {
                                scanner.IsTorchOn = true;
                            }
                        }
                    }
                });
                // Returning false stops the timer after its first tick.
                return false;
            });

            Content = layout;
        }

        /// <summary>
        /// Picks the resolution with the greatest height; an empty list gives null.
        /// </summary>
        private CameraResolution CameraResolutionSelectorDelegate(List<CameraResolution> availableResolutions)
        {
            CameraResolution selectedResolution = availableResolutions.OrderByDescending(cr => cr.Height).FirstOrDefault();
            return selectedResolution;
        }

        /// <summary>
        /// Restarts scanning when a page pushed from this one is popped, for example after
        /// returning from the linked page.
        /// </summary>
        public void PageActivatedAfterChildPop()
        {
            if (scanner != null)
            {
                scanner.IsScanning = true;
                scanner.IsAnalyzing = true;
            }
        }

        /// <summary>
        /// On Android the scanner is stopped, removed from the grid and nulled, so later callbacks
        /// skip it. On iOS a lit torch is switched off without awaiting, while isTorchOn stays true
        /// so the next reader can restore it.
        /// </summary>
        public void PageDestroyed()
        {
            try
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    if (scanner != null)
                    {
                        scanner.IsScanning = false;
                        scanner.IsAnalyzing = false;
                        if (Content is Grid grid)
                        {
                            grid.Children.Remove(scanner);
                        }
                        scanner = null;
                    }
                }

                if (isTorchOn == true && torchActivationVisible == true && Device.RuntimePlatform == Device.iOS)
                {
                    Flashlight.TurnOffAsync();
                }

                // Hidden rather than removed.
                if (flashLightButton != null)
                {
                    flashLightButton.IsVisible = false;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Switches the torch back on when the page reappears with the torch flagged on. On Android
        /// it waits UiConstants.DelayForUiAnimation and then sets IsTorchOn to false and then true,
        /// so the value is sent to the scanner again.
        /// </summary>
        public void AppearedHook()
        {
            try
            {
                if (isTorchOn == true && torchActivationVisible == true)
                {
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        Flashlight.TurnOnAsync();
                    }
                    else
                    {
                        Task.Delay(UiConstants.DelayForUiAnimation).ContinueWith((task) =>
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                if (scanner != null)
                                {
                                    scanner.IsTorchOn = false;
                                    scanner.IsTorchOn = true;
                                }
                            });
                        });
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// True when any tag starts with "barcodereader.noclose", ignoring case; it only keeps a
        /// modal parent open before a linked page is pushed.
        /// </summary>
        private bool PageShouldNotClose
        {
            get
            {
                bool doNotClose = false;
                if (element.Tags != null)
                {
                    if (element.Tags.Any(t => t.StartsWith("barcodereader.noclose", StringComparison.OrdinalIgnoreCase)))
                    {
                        doNotClose = true;
                    }
                }

                return doNotClose;
            }
        }
    }
}
