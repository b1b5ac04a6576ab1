/*
 * Shows the contact details of a content element as a scrolling list of buttons for its website,
 * email, phone and map address, followed by view elements built from its children. The layout is
 * built after an animation delay on the main thread, and the isDestroyed flag lets that delayed
 * build release the progress dialog if the page was destroyed before or during it. The email,
 * website and phone buttons open URIs through a helper and show an error alert if the URI cannot
 * be built or opened. The map button pushes a new page built from a map element that holds one
 * marker. As parent of its child view elements, the page forwards scroll events to them and hosts
 * a progress dialog whose Cancelled event is relayed through ProgressDialogCancelled.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Logic;
using MobileApp.Logic.Helpers;
using MobileApp.Specific.Ui;
using MobileApp.Translations;
using MobileApp.Ui.Controls;
using MobileApp.Ui.Defaults;
using MobileApp.Ui.Elements;
using MobileApp.Ui.Helpers;
using MobileApp.Ui.Navigation;

namespace MobileApp.Ui.Pages;

public class ContactPage : ContentPageExtended, IViewElementParent
{
    /// <summary>
    /// Resolved once from the element and passed to every button and dialog the page creates.
    /// </summary>
    private readonly DesignStylePage designStylePage;
    /// <summary>
    /// Assigned only in BuildLayout.
    /// </summary>
    private VerticalStackLayout stack;
    private readonly DataContentPageElement contentPageElement;
    private readonly INavigation navigation;
    /// <summary>
    /// Replaced by ProgressDialogShow and ProgressDialogResume and set to null by CleanUp, so
    /// readers copy it to a local and check for null.
    /// </summary>
    private ProgressDialog progressDialog;
    private ScrollView scrollView;
    /// <summary>
    /// Set by PageDestroyedHook and checked by the delayed build on both sides of its await.
    /// </summary>
    private bool isDestroyed;

    /// <summary>
    /// Raised with the dialog's own sender and arguments whenever the current dialog's Cancelled
    /// event fires.
    /// </summary>
    public EventHandler<EventArgs> ProgressDialogCancelled { get; set; }

    public ContactPage(INavigation navigation, DataContentPageElement contentElement) : base(navigation, contentElement)
    {
        // A null element throws at once; navigation is stored without a check.
        contentPageElement = contentElement ?? throw new ArgumentNullException(nameof(contentElement));
        this.navigation = navigation;
        designStylePage = contentPageElement.DesignStylePageSafe();
        // An initial dialog exists from construction, so CleanUp and the progress methods have one
        // to act on before any show call.
        progressDialog = new ProgressDialog(this, designStylePage);

        scrollView = new ScrollView
        {
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill,
            Padding = designStylePage.PaddingPlatform
        };
        scrollView.Scrolled += ScrollViewScrolled;
        Content = scrollView;

        // The continuation runs off the UI thread, so the layout work is posted back to the main
        // thread.
        Task.Delay(UiConstants.DelayForUiAnimationLong).ContinueWith(task1 =>
        {
            UiHelper.BeginInvokeOnMainThreadSafe(async () =>
            {
                // The page may have been destroyed during the delay, in which case nothing is
                // built.
                if (isDestroyed)
                {
                    CleanUp();
                    return;
                }

                await BuildLayout();
                // Destruction can also happen while child elements are created asynchronously, so
                // the flag is checked again after the build.
                if (isDestroyed) CleanUp();
            });
        });
    }

    /// <summary>
    /// Sets the flag before cleaning up so that a pending delayed build also cleans up instead of
    /// leaving a dialog behind.
    /// </summary>
    protected override void PageDestroyedHook()
    {
        base.PageDestroyedHook();
        isDestroyed = true;
        CleanUp();
    }

    /// <summary>
    /// Unhooks and releases the current dialog and clears the field, so a second call does nothing;
    /// exceptions are swallowed so destruction continues.
    /// </summary>
    private void CleanUp()
    {
        try
        {
            var p = progressDialog;
            if (p != null)
            {
                p.Cancelled -= ProgressDialogHook_Cancelled;
                p.CleanUp();
                progressDialog = null;
            }
        }
        catch (Exception)
        {
            // ignored
        }
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        UiHelper.RefreshNavigationAndStatusBar(contentPageElement);
    }

    /// <summary>
    /// Buttons are added in a fixed order (website, email, phone, address), then child elements in
    /// array order; the stack is attached only at the end, so nothing shows until every child has
    /// been created.
    /// </summary>
    private async Task BuildLayout()
    {
        stack = new VerticalStackLayout
        {
            Spacing = 5,
            Padding = SpecificUiConstants.ContactPageSpacing,
            VerticalOptions = LayoutOptions.Start,
            HorizontalOptions = LayoutOptions.Fill
        };

        if (!string.IsNullOrEmpty(contentPageElement.Website))
        {
            var bDefault = new ButtonDefault(designStylePage)
            {
                Text = contentPageElement.Website.Replace("http://", string.Empty)
            };
            bDefault.Clicked += async (s, e) => await WebsiteButtonClicked(s, e);
            stack.Children.Add(bDefault);
        }
        if (!string.IsNullOrEmpty(contentPageElement.Email))
        {
            var bDefault = new ButtonDefault(designStylePage)
            {
                Text = contentPageElement.Email
            };
            bDefault.Clicked += async (s, e) => await EmailButtonClicked(s, e);
            stack.Children.Add(bDefault);
        }
        if (!string.IsNullOrEmpty(contentPageElement.Tel))
        {
            var bDefault = new ButtonDefault(designStylePage)
            {
                Text = contentPageElement.Tel
            };
            bDefault.Clicked += async (s, e) => await PhoneButtonClicked(s, e);
            stack.Children.Add(bDefault);
        }
        // Both coordinates must be nonzero and the address non-empty, so a point whose latitude is
        // exactly 0 gets no map button; an empty city leaves a trailing ", ".
        if (contentPageElement.Latitude != 0 && contentPageElement.Longitude != 0 &&
            !string.IsNullOrEmpty(contentPageElement.Address))
        {
            var bDefault = new ButtonDefault(designStylePage)
            {
                Text = contentPageElement.Address + ", " + contentPageElement.City
            };
            bDefault.Clicked += MapButtonClicked;
            stack.Children.Add(bDefault);
        }

        if (contentPageElement.Childs != null)
        {
            // Each child is awaited in turn, so children appear in their array order.
            foreach (var elem in contentPageElement.Childs)
                stack.Children.Add(await ElementManager.CreateViewElement(navigation, this, elem.ElementType, elem.ElementSubType, elem));
        }
        
        scrollView.Content = stack;
    }

    private async Task EmailButtonClicked(object sender, EventArgs e)
    {
        try
        {
            // The stored email is appended to "mailto:" unchanged.
            await TelmerixHelper.OpenUri(new Uri("mailto:" + contentPageElement.Email));
        }
        catch (Exception)
        {
            await NavigationState.NavigationPage.DisplayAlert(
                GlobalResources.GeneralError,
                GlobalResources.InvalidUrlLink, GlobalResources.Ok);
        }
    }

    private async Task WebsiteButtonClicked(object sender, EventArgs e)
    {
        var address = contentPageElement.Website;
        if (!address.Contains("http://") && !address.Contains("https://")) address = "http://" + address;
        try
        {
            await TelmerixHelper.OpenUri(new Uri(address));
        }
        catch (Exception)
        {
            await NavigationState.NavigationPage.DisplayAlert(
                GlobalResources.GeneralError,
                GlobalResources.InvalidUrlLink, GlobalResources.Ok);
        }
    }

    private async Task PhoneButtonClicked(object sender, EventArgs e)
    {
        // On iOS every "+" becomes "00" and spaces are removed, so "+41 12 345" becomes
        // "tel:004112345"; other platforms get the number unchanged.
        if (LogicHelper.IsCurrentPlatformiOS)
        {
            var formattedtel = "tel:" + contentPageElement.Tel.Replace("+", "00")
                .Replace(" ", string.Empty);
            try
            {
                await TelmerixHelper.OpenUri(new Uri(formattedtel));
            }
            catch (Exception)
            {
                await NavigationState.NavigationPage.DisplayAlert(
                    GlobalResources.GeneralError,
                    GlobalResources.InvalidUrlLink, GlobalResources.Ok);
            }
        }
        else
        {
            try
            {
                await TelmerixHelper.OpenUri(new Uri("tel:" + contentPageElement.Tel));
            }
            catch (Exception)
            {
                await NavigationState.NavigationPage.DisplayAlert(
                    GlobalResources.GeneralError,
                    GlobalResources.InvalidUrlLink, GlobalResources.Ok);
            }
        }
    }

    private void MapButtonClicked(object sender, EventArgs e)
    {
        // Builds a hybrid map with zoom and a type switch enabled, holding a single marker titled
        // with the address, subtitled with the city and placed at this element's coordinates.
        var elem = new DataContentPageElement
        {
            Type = (int)ElementType.Map,
            MapType = MapType.Hybrid,
            MapZoomEnabled = true,
            MapShowTypeSwitch = true,
            Childs = new DataContentPageElement[]
            {
                new()
                {
                    Type = (int)ElementType.MapMarker,
                    Subtype = 2,
                    Title = contentPageElement.Address,
                    Subtitle = contentPageElement.City,
                    Latitude = contentPageElement.Latitude,
                    Longitude = contentPageElement.Longitude
                }
            }
        };

        // The title comes from the address formatted with the page's design style; PushAsync is
        // not awaited.
        var page = PageManager.CreatePageElement(navigation, null,
            PageType.Normal, elem, null, true);
        page.Title = UiHelper.FormatBarTitle(contentPageElement.Address,
            contentPageElement.DesignStylePageSafe());
        navigation.PushAsync(page);
    }

    private void ScrollViewScrolled(object sender, ScrolledEventArgs e)
    {
        // Every child that implements IViewElementChild is notified on each scroll event; other
        // children are skipped.
        foreach (var child in stack.Children)
        {
            if (child is not IViewElementChild childLoadable) continue;
            childLoadable.ScrollViewScrolled();
        }
    }

    /// <summary>
    /// Children size themselves to the full device width.
    /// </summary>
    public float MaximalWidth()
    {
        return UiHelper.DeviceWidth;
    }

    /// <summary>
    /// Child load notifications are ignored.
    /// </summary>
    public void ChildLoaded(int elementId)
    {
    }

    public int ParentElementId()
    {
        return contentPageElement.Id;
    }

    public int ParentElementType()
    {
        return contentPageElement.Type;
    }

    /// <summary>
    /// Scrolling is always reported as enabled.
    /// </summary>
    public bool ScrollEnabled()
    {
        return true;
    }

    /// <summary>
    /// The handler is removed before it is added so that it is attached exactly once to the new
    /// instance, which then becomes the current dialog.
    /// </summary>
    public void ProgressDialogShow(string title, string message, bool indeterminate, bool allowCancel)
    {
        var parent = this;
        var dialog = ProgressDialog.ShowInstance(parent, designStylePage, title, message, indeterminate, allowCancel);
        dialog.Cancelled -= ProgressDialogHook_Cancelled;
        dialog.Cancelled += ProgressDialogHook_Cancelled;
        progressDialog = dialog;
    }

    /// <summary>
    /// The old dialog is unhooked and cleaned up before a fresh one is resumed and hooked in its
    /// place.
    /// </summary>
    public void ProgressDialogResume()
    {
        var p = progressDialog;
        if (p != null)
        {
            p.Cancelled -= ProgressDialogHook_Cancelled;
            p.CleanUp();
        }

        var parent = this;
        var dialog = new ProgressDialog(parent, designStylePage);
        dialog.Resume();
        dialog.Cancelled -= ProgressDialogHook_Cancelled;
        dialog.Cancelled += ProgressDialogHook_Cancelled;
        progressDialog = dialog;
    }

    /// <summary>
    /// Unhooking before hiding stops later cancellations from being relayed; the field is kept, so
    /// a later resume or CleanUp still releases this dialog.
    /// </summary>
    public void ProgressDialogHide()
    {
        var p = progressDialog;
        if (p != null)
        {
            p.Cancelled -= ProgressDialogHook_Cancelled;
            p.Hide();
        }
    }

    /// <summary>
    /// Does nothing once CleanUp has cleared the dialog.
    /// </summary>
    public void ProgressDialogDisplayLabels(string title, string message)
    {
        var p = progressDialog;
        p?.DisplayLabels(title, message);
    }

    /// <summary>
    /// Does nothing once CleanUp has cleared the dialog.
    /// </summary>
    public void ProgressDialogCurrentProgress(int current, int max)
    {
        var p = progressDialog;
        p?.CurrentProgress(current, max);
    }

    /// <summary>
    /// The page supplies no prepared content.
    /// </summary>
    public View ContentPrepared()
    {
        return null;
    }

    /// <summary>
    /// Relays the dialog's cancellation to whoever subscribed to ProgressDialogCancelled, if anyone
    /// has.
    /// </summary>
    private void ProgressDialogHook_Cancelled(object sender, EventArgs e)
    {
        ProgressDialogCancelled?.Invoke(sender, e);
    }
}
