/*
 * Hosts a single list element built from one content element and an array of news elements. The
 * grid starts empty. After the UI animation delay, ReloadContent fills it on the main thread.
 * Because ReloadContent only adds when the grid is empty, repeated reloads do not duplicate the
 * list. The page acts as the list's IViewElementParent: it reports device width, the parent
 * element's id and type, and enables scrolling. Progress dialog calls wrap one ProgressDialog
 * field and forward its Cancelled event through ProgressDialogCancelled.
 */
using Diacritics;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Attributes;
using MobileApp.Common.Enums;
using MobileApp.Logic;
using MobileApp.Logic.Services;
using MobileApp.Ui.Administration;
using MobileApp.Ui.Containers;
using MobileApp.Ui.Controls;
using MobileApp.Ui.Defaults;
using MobileApp.Ui.Elements;
using MobileApp.Ui.Helpers;
using MobileApp.Ui.ViewModels;
using MobileApp.Ui.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace MobileApp.Ui.Pages;

public class NewsContentPage : ContentPageExtended, IViewElementParent
{
    private Grid grid;

    public DataContentPage ContentPage { get; set; }
    private DataContentPageElement contentElement;
    /// <summary>
    /// Passed unchanged to the list element as its items.
    /// </summary>
    private DataContentPageElement[] news;
    private ProgressDialog progressDialog;
    private DesignStylePage designStylePage;
    public EventHandler<EventArgs> ProgressDialogCancelled { get; set; }
    private INavigation navigation;
    private bool isDestroyed = false;

    public NewsContentPage(INavigation navigation, DataContentPage contentPage, DataContentPageElement contentElement, DataContentPageElement[] news) : base(navigation, contentElement)
    {
        this.navigation = navigation;
        this.ContentPage = contentPage;
        this.contentElement = contentElement;
        this.news = news;

        // Without a content element, the default page style of the current data content is used.
        if (contentElement != null)
            designStylePage = contentElement.DesignStylePageSafe();
        else
            designStylePage = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;

        progressDialog = new ProgressDialog(this, designStylePage);

        BuildLayout();

        // Task.Delay continues on a background thread, so the load is marshalled back to the main
        // thread before it touches the grid.
        Task.Delay(UiConstants.DelayForUiAnimation).ContinueWith(task =>
        {
            UiHelper.BeginInvokeOnMainThreadSafe(async () =>
            {
                // Skips loading if the page was torn down during the animation delay.
                if (isDestroyed) // Page was deleted on time
                {
                    CleanUp();
                    return;
                }

                await ReloadContent();

                // Checked again because the page can be destroyed while ReloadContent is awaited.
                if (isDestroyed) // Page was deleted on time
                {
                    CleanUp();
                    return;
                }
            });
        });
    }

    protected override void PageDestroyedHook()
    {
        base.PageDestroyedHook();
        isDestroyed = true;
        CleanUp();
    }

    /// <summary>
    /// Detaches and releases the dialog and nulls the field, so a second call does nothing; any
    /// exception from the dialog is swallowed.
    /// </summary>
    private void CleanUp()
    {
        try
        {
            if (progressDialog != null)
            {
                progressDialog.Cancelled -= ProgressDialogHook_Cancelled;

                progressDialog.CleanUp();
                progressDialog = null;
            }
        }
        catch (Exception)
        {
        }
    }

    public async Task ReloadContent()
    {
        // Only an empty grid is filled, so calls from the constructor and from reactivation create
        // the list once.
        if (grid.Children.Count <= 0)
        {
            IList<IView> items = grid.Children;
            items.Add(await ElementManager.CreateViewElement(navigation, this, ElementType.List, ElementSubType.None,
                contentElement, news));
        }
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        UiHelper.RefreshNavigationAndStatusBar(contentElement);
    }

    private void BuildLayout()
    {
        grid = new Grid
        {
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill,
            Padding = 0
        };
        Content = grid;
    }

    public float MaximalWidth()
    {
        return UiHelper.DeviceWidth;
    }

    public void ChildLoaded(int elementId)
    {
    }

    /// <summary>
    /// ParentElementId and ParentElementType dereference contentElement, so they require a non-null
    /// content element.
    /// </summary>
    public int ParentElementId()
    {
        return contentElement.Id;
    }

    public int ParentElementType()
    {
        return contentElement.Type;
    }

    public bool ScrollEnabled()
    {
        return true;
    }

    public override void ContentPageActivatedAgain(INavigation navigation, bool menuReselected)
    {
        base.ContentPageActivatedAgain(navigation, menuReselected);
        PageActivatedAfterChildPop(navigation);
    }

    public override void PageActivatedAfterChildPop(INavigation navigation)
    {
        base.PageActivatedAfterChildPop(navigation);

        UiHelper.RefreshNavigationAndStatusBar(contentElement);

        // Reloads only when the current content's NavigationType is 0 and this page is at most the
        // only entry on the stack; an already filled grid is left as is.
        if (LogicState.CurrentDataContent.NavigationType == 0 && navigation.NavigationStack.Count <= 1)
        {
            UiHelper.BeginInvokeOnMainThreadSafe(async () => { await ReloadContent(); });
        }
    }

    public void ProgressDialogShow(string title, string message, bool indeterminate, bool allowCancel)
    {
        ProgressDialog newProgressDialog =
            ProgressDialog.ShowInstance(this, designStylePage, title, message, indeterminate, allowCancel);
        // Removing before adding leaves exactly one subscription, even if the returned instance
        // already had the handler.
        newProgressDialog.Cancelled -= ProgressDialogHook_Cancelled;
        newProgressDialog.Cancelled += ProgressDialogHook_Cancelled;

        progressDialog = newProgressDialog;
    }

    /// <summary>
    /// Replaces the current dialog: the old one is detached and cleaned up, and a new one is
    /// created and resumed.
    /// </summary>
    public void ProgressDialogResume()
    {
        ProgressDialog oldProgressDialog = progressDialog;
        if (oldProgressDialog != null)
        {
            oldProgressDialog.Cancelled -= ProgressDialogHook_Cancelled;
            oldProgressDialog.CleanUp();
        }

        ProgressDialog newProgressDialog = new ProgressDialog(this, designStylePage);
        newProgressDialog.Resume();
        newProgressDialog.Cancelled -= ProgressDialogHook_Cancelled;
        newProgressDialog.Cancelled += ProgressDialogHook_Cancelled;

        progressDialog = newProgressDialog;
    }

    public void ProgressDialogHide()
    {
        // The field is read once into a local, so the null check and the call use the same
        // instance.
        ProgressDialog workingDialog = progressDialog;
        if (workingDialog != null)
        {
            // Detaching before hiding means a cancellation after the hide is not forwarded. The
            // field keeps the dialog until the next show or resume.
            workingDialog.Cancelled -= ProgressDialogHook_Cancelled;
            workingDialog.Hide();
        }
    }

    public void ProgressDialogDisplayLabels(string title, string message)
    {
        ProgressDialog workingDialog = progressDialog;
        if (workingDialog != null)
            workingDialog.DisplayLabels(title, message);
    }

    public void ProgressDialogCurrentProgress(int current, int max)
    {
        ProgressDialog workingDialog = progressDialog;
        if (workingDialog != null)
            workingDialog.CurrentProgress(current, max);
    }

    /// <summary>
    /// Re-raises the dialog's Cancelled on this page's handler with the original sender.
    /// </summary>
    private void ProgressDialogHook_Cancelled(object sender, EventArgs e)
    {
        ProgressDialogCancelled?.Invoke(sender, e);
    }
    /// <summary>
    /// This page supplies no prepared content to children and always returns null.
    /// </summary>
    public View ContentPrepared()
    {
        return null;
    }
}
