/*
 * Builds a scrolling page that stacks one view per child element of a content element and reveals
 * those views in order as they finish loading. The constructor sets up the scroll view and, after
 * a delay, calls ReloadContent, which creates the child views, hides the ones after the first Html
 * child and fills two position-aligned lists. ChildLoaded uses those lists to show each run of
 * loaded views from the top. A forced 3-second pass then shows every built view anyway, stopping
 * if the page is destroyed. The page also forwards lifecycle, scroll and progress-dialog calls to
 * its children, a GPS manager and a ProgressDialog, and CleanUp tears these down when the page
 * goes away.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Logic;
using MobileApp.Ui.Controls;
using MobileApp.Ui.Elements;
using MobileApp.Ui.Helpers;
namespace MobileApp.Ui.Pages;

public class ComplexStackPage : ContentPageExtended, IViewElementParent
{
    private const int DelayAfterComplexElementDisplay = 3000;

    /// <summary>
    /// Static, so the cap is shared by every instance of the page. At int.MaxValue no child is cut
    /// off; when it is below the child count, each ReloadContent raises it by one, so one more
    /// child is built per reload.
    /// </summary>
    private static int untilElement = int.MaxValue;

    /// <summary>
    /// One flag per built child view, at the same position as in the stack: true for non-Html views
    /// as soon as they are added, false for Html views until ChildLoaded reports them.
    /// </summary>
    private readonly List<bool> loadedChilds = new List<bool>();

    private VerticalStackLayout stack;

    private ScrollView scrollView;

    private View emptyExpandableView;

    private DataContentPageElement currentElement;

    private bool hasHtmlContent;

    /// <summary>
    /// Pairs of element Id and whether the element is Html, in the same order as loadedChilds;
    /// ChooseElementToDisplayAfterHtmlLoading maps an Id to a position through it.
    /// </summary>
    private List<KeyValuePair<int, bool>> loadingElementList;

    /// <summary>
    /// Set once the page loses its parent; delayed callbacks check it before and after their awaits
    /// so they stop or clean up instead of working on a removed page.
    /// </summary>
    private volatile bool isDestroyed;

    private ProgressDialog progressDialog;

    private DesignStylePage designStylePage;

    private INavigation navigation;

    private GPSLocalizationManager gpsLocalizationManager;

    public EventHandler<EventArgs> ProgressDialogCancelled { get; set; }

    public ComplexStackPage(INavigation navigation, DataContentPageElement contentElement)
        : base(navigation, contentElement)
    {
        this.navigation = navigation;
        this.currentElement = contentElement ?? throw new ArgumentNullException("contentElement");
        this.designStylePage = contentElement.DesignStylePageSafe();
        this.progressDialog = new ProgressDialog(this, this.designStylePage);
        scrollView = new ScrollView
        {
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill,
            BackgroundColor = DesignStyleHelper.ConvertFromHex(designStylePage.Background.BackgroundColor),
            Padding = designStylePage.PaddingPlatform
        };
        scrollView.Scrolled += ScrollViewScrolled;
        stack = new VerticalStackLayout();
        string[] tags = contentElement.Tags;
        // The GPS manager is only created when at least one tag starts with "gpsmanager";
        // otherwise the field stays null and every GPS call below is skipped.
        if (((tags != null) ? tags.Count((string t) => t.StartsWith("gpsmanager", StringComparison.InvariantCulture)) : 0) > 0)
        {
            gpsLocalizationManager = new GPSLocalizationManager(this.navigation, displayToast: false);
        }

        scrollView.Content = stack;
        // Adding the ScrollView to the ContentPage
        Content = scrollView;
        // Content is built after a delay on the main thread. isDestroyed is checked again after
        // the awaits because the page can be removed while ReloadContent or the GPS start-up is
        // still running.
        Task.Delay(UiConstants.DelayForUiAnimationLong).ContinueWith(delegate
        {
            UiHelper.BeginInvokeOnMainThreadSafe(async delegate
            {
                if (isDestroyed)
                {
                    CleanUp();
                }
                else
                {
                    await ReloadContent(currentElement);
                    if (gpsLocalizationManager != null)
                    {
                        await gpsLocalizationManager?.Initiate(currentElement);
                    }

                    if (isDestroyed)
                    {
                        CleanUp();
                    }
                }
            });
        });
    }

    /// <summary>
    /// Compares the last stack child by reference with the given element; Last() throws while the
    /// stack is empty, as it is before the first ReloadContent adds anything.
    /// </summary>
    public bool IsLastElement(DataContentPageElement element)
    {
        return stack.Children.Last() == element;
    }

    /// <summary>
    /// Rebuilds the stack from scratch: old children are told the page is destroyed, both position
    /// lists are reset, then one view is created per kept child, up to untilElement children. Views
    /// are awaited one by one, so stack order matches child order.
    /// </summary>
    public async Task ReloadContent(DataContentPageElement contentElement)
    {
        foreach (IView item in stack.Children)
        {
            (item as IElementParentPageEvent)?.PageDestroyed();
        }

        loadedChilds.Clear();
        this.stack.Children.Clear();
        this.loadingElementList = new List<KeyValuePair<int, bool>>();
        this.hasHtmlContent = false;
        if (contentElement.Childs != null && ComplexStackPage.untilElement < contentElement.Childs.Length)
        {
            ComplexStackPage.untilElement++;
        }

        if (contentElement.Childs != null)
        {
            // Position, among kept children, of the first Html child; -1 while none has been seen.
            int firstHtmlElementPosition = -1;
            int index = 0;
            DataContentPageElement[] array = contentElement.Childs;
            foreach (DataContentPageElement element in array)
            {
                if (index >= ComplexStackPage.untilElement)
                {
                    break;
                }

                if (element.ElementType == ElementType.Html)
                {
                    if (firstHtmlElementPosition == -1)
                    {
                        firstHtmlElementPosition = index;
                    }

                    this.hasHtmlContent = true;
                    this.loadingElementList.Add(new KeyValuePair<int, bool>(element.Id, true));
                }
                else
                {
                    bool skipElement = false;
                    if (element.ElementType == ElementType.ShareLink)
                    {
                        string[] tags = element.Tags;
                        // A ShareLink child is left out unless tagged "position.content"; the
                        // second loop skips the same children so that both lists and the index
                        // keep the same positions.
                        skipElement = tags == null || !tags.Any((string t) => t == "position.content");
                    }

                    if (skipElement)
                    {
                        continue;
                    }

                    this.loadingElementList.Add(new KeyValuePair<int, bool>(element.Id, false));
                }

                index++;
            }

            index = 0;
            DataContentPageElement[] childs = contentElement.Childs;
            foreach (DataContentPageElement element2 in childs)
            {
                if (element2.ElementType ==  ElementType.ShareLink)
                {
                    string[] tags2 = element2.Tags;
                    if (tags2 == null || !tags2.Any((string t) => t == "position.content"))
                    {
                        continue;
                    }
                }

                if (index >= ComplexStackPage.untilElement)
                {
                    break;
                }

                View childView = await ElementManager.CreateViewElement(navigation, this, element2.ElementType, element2.ElementSubType, element2, null, null, null);
                this.stack.Children.Add(childView);
                this.loadedChilds.Add(element2.ElementType != ElementType.Html);
                // Every view after the first Html child starts invisible. For children Text, Html,
                // Image the first Html is at 1, so only Image at index 2 gets opacity 0; the Html
                // view itself keeps its opacity. Later Html views get 0.01 instead of 0 on iOS.
                if (this.hasHtmlContent && index > firstHtmlElementPosition)
                {
                    if (element2.ElementType != ElementType.Html)
                    {
                        childView.Opacity = 0.0;
                    }
                    else
                    {
                        childView.Opacity = (LogicHelper.IsCurrentPlatformiOS ? 0.01 : 0.0);
                    }
                }

                index++;
            }
        }

        // The empty expandable view is always the last child and has no entry in loadedChilds; the
        // display loop below stops before it.
        this.emptyExpandableView = UiHelper.EmptyExpandableView();
        this.stack.Children.Add(this.emptyExpandableView);
        // After a forced 3000 ms delay every built view is shown in order, 10 ms apart, whether or
        // not the Html children reported loading. afterSafeDelay makes WebElement views appear
        // directly.
        UiHelper.BeginInvokeOnMainThreadSafeForceBeginDelay(3000, async delegate
        {
            for (int position = 0; position < stack.Children.Count - 1; position++)
            {
                if (isDestroyed)
                {
                    break;
                }

                DisplayElement(position, afterSafeDelay: true);
                await Task.Delay(10);
            }
        });
    }

    public override void ContentPageHidden(INavigation navigation)
    {
        base.ContentPageHidden(navigation);
    }

    public override void ContentPageActivatedAgain(INavigation navigation, bool menuReselected)
    {
        base.ContentPageActivatedAgain(navigation, menuReselected);
        if (gpsLocalizationManager != null)
        {
            UiHelper.BeginInvokeOnMainThreadSafe(async delegate
            {
                if (menuReselected)
                {
                    await gpsLocalizationManager.TriggerCheckPermissionsAndStartUserLocation();
                }

                gpsLocalizationManager.StartUserLocation();
            });
        }

        // More than one page on the navigation stack means a pushed page sits above the root; the
        // reload runs only at the root and only when the current content navigates to root.
        bool isInComplexStackPageElement = navigation.NavigationStack.Count > 1;
        if (LogicState.CurrentDataContent.NavigationType == NavigationType.NavigateToRoot && !isInComplexStackPageElement)
        {
            UiHelper.BeginInvokeOnMainThreadSafe(async delegate
            {
                await ReloadContent(currentElement);
            });
        }

        // Ends with the same refresh as a return from a child page, so children and the GPS
        // manager are notified in both cases.
        PageActivatedAfterChildPop(navigation);
    }

    public override void PageActivatedAfterChildPop(INavigation navigation)
    {
        base.PageActivatedAfterChildPop(navigation);
        UiHelper.RefreshNavigationAndStatusBar(currentElement, null);
        foreach (IView item in stack.Children)
        {
            (item as IElementParentPageEvent)?.PageActivatedAfterChildPop();
        }

        if (gpsLocalizationManager != null)
        {
            gpsLocalizationManager?.GPSPageDisplayed();
        }
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        UiHelper.RefreshNavigationAndStatusBar(currentElement, null);
    }

    /// <summary>
    /// Reveals the top run of loaded views once an Html child reports loading. Trace with
    /// loadedChilds [true, false(Id 7), true, false(Id 9), true]: ChildLoaded(9) marks position 3
    /// but returns because position 1 is still false; ChildLoaded(7) then marks 1, finds 0 true,
    /// scans 2, 3 and 4 as true and shows positions 0 to 4. A repeated report, a non-Html Id or an
    /// unknown Id changes nothing.
    /// </summary>
    private void ChooseElementToDisplayAfterHtmlLoading(int elementId)
    {
        if (loadingElementList != null)
        {
            // Depends on loadingElementList and loadedChilds holding the same positions; with
            // duplicate Ids FindIndex returns the first match.
            int htmlElementPosition = loadingElementList.FindIndex((KeyValuePair<int, bool> x) => x.Key == elementId);
            if (htmlElementPosition != -1)
            {
                if (loadedChilds[htmlElementPosition])
                {
                    return;
                }

                loadedChilds[htmlElementPosition] = true;
                for (int loadingPosition = 0; loadingPosition < htmlElementPosition; loadingPosition++)
                {
                    if (!loadedChilds[loadingPosition])
                    {
                        return;
                    }
                }

                int endIndex = htmlElementPosition;
                for (int nextLoadingPosition = htmlElementPosition + 1; nextLoadingPosition < loadedChilds.Count; nextLoadingPosition++)
                {
                    if (!loadedChilds[nextLoadingPosition])
                    {
                        break;
                    }

                    endIndex = nextLoadingPosition;
                }

                // DisplayElement changes views, so the loop is handed to the main thread; endIndex
                // is captured by the closure.
                Task.Run(delegate
                {
                    UiHelper.BeginInvokeOnMainThreadSafe(() =>
                    {
                        for (int position = 0; position <= endIndex; position++)
                        {
                            DisplayElement(position);
                        }
                    });
                });
            }
        }
    }

    /// <summary>
    /// Makes the view at a stack position visible and fully opaque, applying any height the child
    /// asks for first. Out-of-range positions are ignored, and any exception is logged rather than
    /// thrown.
    /// </summary>
    private void DisplayElement(int index, bool afterSafeDelay = false)
    {
        try
        {
            if (index > -1 && index < stack.Children.Count)
            {
                var childView = (View)(object)stack.Children[index];
                IViewElementChild viewElementChild = childView as IViewElementChild;
                if (viewElementChild?.HeightMustBeApplied() == true)
                {
                    childView.HeightRequest = viewElementChild.HeightToApply();
                }

                // Outside the safe-delay pass a WebElement is hidden and shown again after a
                // forced 1 ms delay instead of being set visible directly.
                if (!afterSafeDelay && childView is WebElement)
                {
                    childView.IsVisible = false;
                    UiHelper.BeginInvokeOnMainThreadSafeForceBeginDelay(1, () => childView.IsVisible = true);
                }
                else
                {
                    childView.IsVisible = true;
                }

                childView.Opacity = 1.0;
            }
        }
        catch (Exception ex)
        {
            Logger.LogError(ex);
        }
    }

    private void ScrollViewScrolled(object sender, ScrolledEventArgs e)
    {
        // Forwards each scroll event to every child that implements IViewElementChild; other
        // children map to null and are skipped.
        foreach (IViewElementChild item in from childView in stack.Children
                                              select (childView as IViewElementChild))
        {
            item?.ScrollViewScrolled();
        }
    }

    /// <summary>
    /// When the parent is removed, isDestroyed is set the first time; a later removal returns early
    /// without calling base, so this path cleans up only once.
    /// </summary>
    protected override void OnParentSet()
    {
        if (base.Parent == null)
        {
            if (isDestroyed)
            {
                return;
            }

            isDestroyed = true;
        }

        base.OnParentSet();
        if (base.Parent == null)
        {
            ContentPageExtended.CleanElementsAfterParentDispose(stack);
            CleanUp();
        }
    }

    protected override void PageDestroyedHook()
    {
        base.PageDestroyedHook();
        CleanUp();
    }

    /// <summary>
    /// Reached from the constructor's delayed callback, OnParentSet and PageDestroyedHook. Nulling
    /// the GPS manager and progress dialog makes later calls skip them, while children are told
    /// PageDestroyed on every call.
    /// </summary>
    protected void CleanUp()
    {
        this.gpsLocalizationManager?.Clean();
        this.gpsLocalizationManager = null;
        foreach (IView item in stack.Children)
        {
            (item as IElementParentPageEvent)?.PageDestroyed();
        }

        if (progressDialog != null)
        {
            progressDialog.Cancelled -= ProgressDialogHook_Cancelled;
            progressDialog.CleanUp();
            progressDialog = null;
        }
    }

    public float MaximalWidth()
    {
        return UiHelper.DeviceWidth;
    }

    /// <summary>
    /// Entry point for load reports by element Id; only Html children change state through it.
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

    public void ProgressDialogShow(string title, string message, bool indeterminate, bool allowCancel)
    {
        // Removing the handler before adding it leaves exactly one subscription even if the
        // returned instance already had it.
        ProgressDialog tempProgressDialog = ProgressDialog.ShowInstance(this, designStylePage, title, message, indeterminate, allowCancel);
        tempProgressDialog.Cancelled -= ProgressDialogHook_Cancelled;
        tempProgressDialog.Cancelled += ProgressDialogHook_Cancelled;
        this.progressDialog = tempProgressDialog;
    }

    public void ProgressDialogResume()
    {
        if (progressDialog != null)
        {
            progressDialog.Cancelled -= ProgressDialogHook_Cancelled;
            progressDialog.CleanUp();
        }

        // The previous dialog is cleaned up and replaced by a new one that resumes, with the
        // cancel handler attached once.
        ProgressDialog tempProgressDialog = new ProgressDialog(this, designStylePage);
        tempProgressDialog.Resume();
        tempProgressDialog.Cancelled -= ProgressDialogHook_Cancelled;
        tempProgressDialog.Cancelled += ProgressDialogHook_Cancelled;
        this.progressDialog = tempProgressDialog;
    }

    public void ProgressDialogHide()
    {
        // The dialog is kept after hiding, so label and progress updates still reach it, but its
        // cancellations are no longer forwarded.
        if (progressDialog != null)
        {
            progressDialog.Cancelled -= ProgressDialogHook_Cancelled;
            progressDialog.Hide();
        }
    }

    public void ProgressDialogDisplayLabels(string title, string message)
    {
        progressDialog?.DisplayLabels(title, message);
    }

    public void ProgressDialogCurrentProgress(int current, int max)
    {
        progressDialog?.CurrentProgress(current, max);
    }

    public View ContentPrepared()
    {
        return null;
    }

    /// <summary>
    /// Relays a dialog's cancellation to the ProgressDialogCancelled handler; nothing happens when
    /// it is unset.
    /// </summary>
    private void ProgressDialogHook_Cancelled(object sender, EventArgs e)
    {
        this.ProgressDialogCancelled?.Invoke(sender, e);
    }
}
