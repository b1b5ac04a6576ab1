/*
 * Lists a content element's children and offers a button that takes a photo, compresses it and
 * sends it to the server as a scan request. The layout is built in two delayed stages: child views
 * are created on the main thread after a UI animation delay, and a later pass reveals every stack
 * child one by one. When Html children exist, the views after the first Html child stay hidden
 * until ChildLoaded reports the children in order, so the page is revealed from the top down. A
 * scan runs from the button click through the permission check, the media picker's PictureResult
 * event and AnalyzePicture, which enqueues the call on pageBase. CallResultOk then opens the
 * booking page with the returned Url or shows an alert, and CallInvalidResult shows a network
 * error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WelvaVan.DataObjects;
using WelvaVan.DataObjects.Business;
using FFImageLoading.Forms;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Helpers;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Logic.Service;
using MobileApp.Resources;
using MobileApp.Ui;
using MobileApp.Ui.Container;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using MobileApp.Ui.ViewElement;
using Xamarin.Essentials;
using Xamarin.Forms;
using static Xamarin.Essentials.Permissions;

namespace MobileApp.Specific.Ui.PrinoVex
{
    public class ScanId : ContentPageExtended, IApiCallerDone, IViewElementParent
    {
        /// <summary>
        /// Milliseconds waited on iOS after revealing an Html or picture-gallery child, before the
        /// next child is revealed.
        /// </summary>
        private const int DelayAfterComplexElementDisplay = 300;
        private bool firstAppearing = true;
        private PageBase pageBase;
        private DataContentPageElement contentElement;
        /// <summary>
        /// Static, so it is shared by every ScanId instance and overwritten each time a ScanId is
        /// constructed.
        /// </summary>
        private static DesignStylePage currentDesignStyle;
        private StackLayoutDefault stack;
        private ScrollView scrollView;
        private ButtonViewDefault scanButton;
        private int maxHeightChanges;
        private View emptyExpandableView;

        /// <summary>
        /// One flag per displayed child, in stack order. Non-Html children start true; Html
        /// children start false until ChildLoaded reports them.
        /// </summary>
        private IList<bool> loadedChilds = new List<bool>();
        private DataContentPageElement currentElement;
        private bool hasHtmlContent;
        /// <summary>
        /// Stays null until the delayed build fills it, so ChildLoaded calls that arrive before
        /// then are ignored.
        /// </summary>
        private List<KeyValuePair<int, bool>> htmlLoadingContentList;

        /// <summary>
        /// Read from the background task in the staggered reveal loop, hence volatile.
        /// </summary>
        private volatile bool isDestroyed;

        /// <summary>
        /// Content is set here with an empty stack; BuildLayout fills the stack later and
        /// asynchronously.
        /// </summary>
        public ScanId(DataContentPageElement contentElement, bool isModal, PageAnimationType pageAnimation) : base(pageAnimation, contentElement, contentElement.DesignStylePageSafe())
        {
            if (contentElement == null)
            {
                throw new ArgumentNullException(nameof(contentElement));
            }

            this.contentElement = contentElement;
            currentElement = contentElement;
            IsModal = isModal;
            UiHelper.RefreshNavigationAndStatusBar(contentElement);

            pageBase = new PageBase(this, true, contentElement.DesignStylePageSafe());
            // The page's own colours come from the global current data content's default page
            // style, not from contentElement.
            currentDesignStyle = MobileApp.Logic.LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;
            BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyle.Background.BackgroundColor);
            Content = pageBase.PreparePanel(BuildLayout(), false);
            pageBase.OnAppearing();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (firstAppearing)
            {
                firstAppearing = false;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        public override void PageActivatedAfterChildPop()
        {
            base.PageActivatedAfterChildPop();
        }

        /// <summary>
        /// Detaches the handlers attached in BuildLayout and CheckRightAndScan. Each target may
        /// still be null if the delayed build or a scan never happened.
        /// </summary>
        protected override void PageDestroyedHook()
        {
            if (deviceMediaPickerHook != null)
            {
                deviceMediaPickerHook.PictureResult -= PictureResult;
            }
            if (scrollView != null)
            {
                scrollView.Scrolled -= ScrollViewScrolled;
            }
            if (scanButton != null)
            {
                scanButton.Button.Clicked -= CheckRightAndScan;
            }
        }

        /// <summary>
        /// Returns the scroll view at once. The stack's children are only added after
        /// UiConstants.DelayForUiAnimationLong.
        /// </summary>
        private View BuildLayout()
        {
            scrollView = new ScrollView
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyle.Background.BackgroundColor),
                Padding = currentDesignStyle.PaddingPlatform
            };
            scrollView.Scrolled += ScrollViewScrolled;

            stack = new StackLayoutDefault
            {
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            // The continuation runs off the UI thread, so all stack work is marshalled back with
            // BeginInvokeOnMainThread.
            Task.Delay(UiConstants.DelayForUiAnimationLong).ContinueWith(task =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    maxHeightChanges = stack.Children.Count * 5;

                    #region Childs
                    if (contentElement.Childs != null)
                    {
                        // One entry per displayed child in source order, skipping the same ShareLink
                        // children as below, so indexes line up with loadedChilds.
                        htmlLoadingContentList = new List<KeyValuePair<int, bool>>();
                        int firstHtmlElementPosition = -1;
                        var htmlPosition = 0;

                        // First pass finds the first Html child's position among displayed
                        // children. For children [Text, Html, Image, Html],
                        // firstHtmlElementPosition is 1.
                        foreach (var child in contentElement.Childs)
                        {
                            // ShareLink children are shown only when tagged "position.content";
                            // null Tags count as untagged. This test must match the one in the
                            // second loop, or the indexes drift apart.
                            if (child.ElementType == ElementType.ShareLink &&
                                !(child.Tags?.Any(t => t == "position.content") ?? false))
                            {
                                continue;
                            }

                            if (child.ElementType == ElementType.Html)
                            {
                                if (firstHtmlElementPosition == -1)
                                {
                                    firstHtmlElementPosition = htmlPosition;
                                }
                                hasHtmlContent = true;
                                htmlLoadingContentList.Add(new KeyValuePair<int, bool>(child.Id, true));
                            }
                            else
                            {
                                htmlLoadingContentList.Add(new KeyValuePair<int, bool>(child.Id, false));
                            }
                            htmlPosition++;
                        }

                        int position = 0;

                        // The stack starts empty and gains exactly one view per iteration, so
                        // stack.Children[position] below is the view just added.
                        foreach (var element in contentElement.Childs)
                        {
                            if (element.ElementType == ElementType.ShareLink &&
                                !(element.Tags?.Any(t => t == "position.content") ?? false))
                            {
                                continue;
                            }

                            // Awaited one at a time, so views are added in source order.
                            View view = await ElementManager.CreateViewElement(this, element.ElementType, element.ElementSubType, element, null, null);
                            stack.Children.Add(view);

                            loadedChilds.Add(element.ElementType != ElementType.Html);

                            // Tracing [Text, Html, Image, Html]: Text at 0 and the first Html at 1
                            // stay visible; Image at 2 gets IsVisible false; Html at 3 gets
                            // Opacity 0 (0.01 on iOS). Html children and picture galleries keep
                            // their place in the layout through opacity instead of IsVisible.
                            if (hasHtmlContent && element.ElementType != ElementType.Html && position > firstHtmlElementPosition)
                            {
                                if (element.ElementType != ElementType.GalleryOnlyForPictures)
                                {
                                    stack.Children[position].IsVisible = false;
                                }
                                else
                                {
                                    stack.Children[position].Opacity = 0;
                                }
                            }
                            else
                            {
                                if (element.ElementType == ElementType.Html && position > firstHtmlElementPosition)
                                {
                                    stack.Children[position].Opacity = Device.RuntimePlatform == Device.iOS ? 0.01 : 0;
                                }
                            }

                            position++;
                        }

                        // The scan button is added only when Childs is non-null, and it comes
                        // after all children.
                        scanButton = new ButtonViewDefault(currentDesignStyle)
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.Start,
                            Margin = new Thickness(5, 20)
                        };
                        scanButton.Button.HorizontalOptions = LayoutOptions.FillAndExpand;
                        scanButton.Button.VerticalOptions = LayoutOptions.Start;
                        scanButton.Button.Text = "Prendre une photo";
                        scanButton.Button.Clicked += CheckRightAndScan;

                        stack.Children.Add(scanButton);
                    }
                    #endregion

                    #region Space for expandable content
                    emptyExpandableView = UiHelper.EmptyExpandableView();
                    stack.Children.Add(emptyExpandableView);
                    #endregion

                    // Three seconds after the build, every stack child is revealed, including the
                    // button and spacer, one every 10 ms, whether or not ChildLoaded has run. The
                    // loop stops if isDestroyed is set, and exceptions are swallowed.
                    Task.Delay(3000).ContinueWith(async task1 =>
                    {
                        try
                        {
                            for (int position = 0; position < stack.Children.Count; position++)
                            {
                                if (isDestroyed)
                                {
                                    break;
                                }

                                // A C# for-loop variable is shared across iterations, so the
                                // queued lambda needs its own copy or it would see a later value.
                                var positionIntern = position;
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    DisplayElement(positionIntern);
                                });
                                await Task.Delay(10);
                            }
                        }
                        catch (Exception) { }
                    });
                });
            });

            scrollView.Content = stack;
            return scrollView;
        }

        /// <summary>
        /// Reveals positions startIndex through endIndex inclusive.
        /// </summary>
        private void DisplayElement(int startIndex, int endIndex)
        {
            for (int position = startIndex; position <= endIndex; position++)
            {
                DisplayElement(position);
            }
        }

        /// <summary>
        /// Indexes outside the stack are ignored. Both IsVisible and Opacity are reset because
        /// children may have been hidden either way.
        /// </summary>
        private void DisplayElement(int index)
        {
            try
            {
                if (index > -1 && index < stack.Children.Count)
                {
                    stack.Children[index].IsVisible = true;
                    stack.Children[index].Opacity = 1;
                }
            }
            catch (Exception)
            {
            }
        }

        public float MaximalWidth()
        {
            return UiHelper.DeviceWidth;
        }

        /// <summary>
        /// IViewElementParent callback carrying the loaded child's element Id.
        /// </summary>
        public void ChildLoaded(int elementId)
        {
            ChooseElementToDisplayAfterHtmlLoading(elementId);
        }

        public int ParentElementId()
        {
            return currentElement.Id;
        }

        public int ParentElementType()
        {
            return currentElement.Type;
        }

        public bool ScrollEnabled()
        {
            return false;
        }

        /// <summary>
        /// Reveals the longest fully loaded prefix of children. Tracing [Text, Html, Image, Html]
        /// with loadedChilds [T,F,T,F]: loading the Html at 1 gives [T,T,T,F], and the reveal
        /// covers 0..2. If the Html at 3 loads first, index 1 is still false, so it returns, and
        /// the later load of 1 extends the reveal to 3.
        /// </summary>
        private void ChooseElementToDisplayAfterHtmlLoading(int elementId)
        {
            if (htmlLoadingContentList != null)
            {
                // FindIndex returns the first match. An Id not among the displayed children, such
                // as a skipped ShareLink, is ignored.
                var positionKeyValuePair = htmlLoadingContentList.FindIndex(x => x.Key == elementId);
                if (positionKeyValuePair != -1)
                {
                    // A repeat report for the same child does nothing.
                    if (loadedChilds[positionKeyValuePair])
                    {
                        return;
                    }
                    loadedChilds[positionKeyValuePair] = true;

                    for (int position = 0; position < positionKeyValuePair; position++)
                    {
                        if (!loadedChilds[position])
                        {
                            return;
                        }
                    }

                    var endIndex = positionKeyValuePair;

                    // Extends the reveal over consecutive already-loaded children after this one,
                    // stopping at the first child still loading.
                    for (int position = positionKeyValuePair + 1; position < htmlLoadingContentList.Count; position++)
                    {
                        if (!loadedChilds[position])
                        {
                            break;
                        }
                        endIndex = position;
                    }

                    // Positions are revealed in order from 0, each queued separately on the main
                    // thread.
                    Task.Run(async () =>
                   {
                       for (int position = 0; position <= endIndex; position++)
                       {
                           var positionIntern = position;
                           Device.BeginInvokeOnMainThread(() =>
                           {
                               DisplayElement(positionIntern);
                           });

                           // Only iOS pauses after Html or gallery children; other platforms queue
                           // every reveal at once. The element type is looked up in
                           // currentElement.Childs by stack position.
                           if (Device.RuntimePlatform == Device.iOS)
                           {
                               await Task.Delay(currentElement.Childs[position].ElementType == ElementType.Html ||
                                   currentElement.Childs[position].ElementType == ElementType.GalleryOnlyForPictures ?
                                   DelayAfterComplexElementDisplay : 0);
                           }
                       }
                   });
                }
            }
        }

        /// <summary>
        /// Forwards the scroll to every child that implements IViewElementChild. Other views become
        /// null through the as cast and are skipped.
        /// </summary>
        private void ScrollViewScrolled(object sender, ScrolledEventArgs e)
        {
            IEnumerable<IViewElementChild> viewElements = stack.Children.Select(childView => childView as IViewElementChild);
            foreach (var i in viewElements)
            {
                i?.ScrollViewScrolled();
            }
        }

        /// <summary>
        /// Asks for camera and storage-write permission on each click. The media picker is fetched
        /// and subscribed only once, so later clicks reuse it without attaching PictureResult
        /// twice.
        /// </summary>
        private void CheckRightAndScan(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                if(await TelmerixHelper.CheckPermissions(new List<BasePlatformPermission>(){ new Camera(), new StorageWrite()}))
                {
                    if (deviceMediaPickerHook == null)
                    {
                        deviceMediaPickerHook = DependencyService.Get<IDeviceMediaPickerHook>();

                        // Caps the picked picture at 4000 by 4000 pixels.
                        deviceMediaPickerHook.MaximalWidth = 4000;
                        deviceMediaPickerHook.MaximalHeight = 4000;

                        deviceMediaPickerHook.PictureResult += PictureResult;
                    }

                    deviceMediaPickerHook.TakePicture();
                }
            });
        }

        IDeviceMediaPickerHook deviceMediaPickerHook;
        private int rotation;
        /// <summary>
        /// Async void event handler. Null or empty pictures are ignored, and the rotation is stored
        /// for AnalyzePicture to use.
        /// </summary>
        async void PictureResult(object sender, MediaPickerEventArgs e)
        {
            if (e.PictureBytes != null && e.PictureBytes.Length > 0)
            {
                rotation = e.Rotation;
                await AnalyzePicture(e.PictureBytes);
            }
        }

        IImageHook imageHook;

        /// <summary>
        /// Shows the waiting indicator, which is hidden again in CallResultOk or CallInvalidResult.
        /// </summary>
        private async Task AnalyzePicture(byte[] picture)
        {
            pageBase.ShowWaiting();
            byte[] image;
            int quality = 10;
            int i = 0;
            // Always re-encodes from the original picture, lowering JPEG quality by 10 per pass
            // (90, 80, 70…). It stops once the result is under 4,000,000 bytes, and it rotates at
            // least once even when the picture is already small.
            do
            {
                if(imageHook == null)
                {
                    imageHook = DependencyService.Get<IImageHook>();
                }
                i++;
                image = imageHook.Rotate(picture, rotation, ImageFormat.Jpeg, 100 - quality * i);
            } while (image.Length >= 4000000);

            var request = new ScanIdRequest()
            {
                Email = Settings.Account.Email,
                Base64ByteArray = Convert.ToBase64String(image)
            };
            // The outcome is handled in CallResultOk or CallInvalidResult.
            var callerWaiting = new CallerWaiting(CallKind.PrinoVexScanId, UiHelper.LanguageForApiCall, false, request);
            await pageBase.EnqueueCaller(callerWaiting);
        }

        /// <summary>
        /// Hands the finished call back to pageBase.
        /// </summary>
        public void TaskDone(CallerWaiting callerWaiting, object result, Exception raisedException)
        {
            pageBase?.TaskDone(callerWaiting, result, raisedException);
        }

        /// <summary>
        /// Shows a network error alert and hides the waiting indicator.
        /// </summary>
        public void CallInvalidResult(CallerWaiting callerWaiting, object result)
        {
            if (callerWaiting == null)
            {
                throw new ArgumentNullException(nameof(callerWaiting));
            }

            // HideWaiting runs immediately, without waiting for the alert to be dismissed.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, GlobalResources.NetworkError, GlobalResources.Ok);
            });

            pageBase?.HideWaiting();
        }

        public void CallResultOk(CallerWaiting callerWaiting, object result)
        {
            if (callerWaiting == null)
            {
                throw new ArgumentNullException(nameof(callerWaiting));
            }

            // Other call kinds, or results that are not a ScanIdResponse, only hide the waiting
            // indicator.
            if (callerWaiting.CallKind == CallKind.PrinoVexScanId)
            {
                var scanIdRequestActionResult = result as ScanIdResponse;
                if (scanIdRequestActionResult != null)
                {
                    bool noWarningAndError = CheckIfNoWarningAndError(scanIdRequestActionResult);
                    if (noWarningAndError)
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            // The booking page is the content element tagged "prinovex.newbooking";
                            // its Url is replaced by the one the server returned.
                            var dataPageElementToAddId = DataContentSearchHelper.GetDataContentPageElementFromTagName(MobileApp.Logic.LogicState.CurrentDataContent, 
                                "prinovex.newbooking", false);
                            var element = dataPageElementToAddId.Element;
                            element.Url = scanIdRequestActionResult.Url;

                            // The new page is created and pushed on the main thread.
                            var content = PageManager.CreatePageElement(null, PageType.Normal, element, null, true, false, PageAnimationType.Default);
                            await NavigationState.NavigationPage.Navigation.PushAsync(content);
                        });
                    }
                    else
                    {
                        // CheckIfNoWarningAndError has already queued an alert with the messages,
                        // so the user sees that alert and then this retry alert.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await NavigationState.NavigationPage.DisplayAlert(null, GlobalResources.ErrorRetry, GlobalResources.Ok);
                        });
                    }
                }
            }

            pageBase?.HideWaiting();
        }

        /// <summary>
        /// Joins every error message and then every warning message, each followed by "\n". A blank
        /// message still adds "\n", so it counts as a problem. Any message shows an alert and
        /// returns false.
        /// </summary>
        public bool CheckIfNoWarningAndError(ResponseBase responseBase)
        {
            string errorsOrWarnings = string.Empty;

            foreach (var error in responseBase.Errors)
            {
                errorsOrWarnings += error.Message + "\n";
            }
            foreach (var warning in responseBase.Warnings)
            {
                errorsOrWarnings += warning.Message + "\n";
            }

            if (errorsOrWarnings != string.Empty)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, errorsOrWarnings, GlobalResources.Ok);
                });
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the same fixed address for every call, whatever callerWaiting is.
        /// </summary>
        public Uri AlternativeWebpage(CallerWaiting callerWaiting)
        {
            return new Uri("http://www.company.example/");
        }
    }
}
