/*
 * Lets a page share one helper for its loading overlay, API call queue, progress dialog and API
 * result callbacks. The helper holds the page only through a weak reference. OnAppearing creates
 * and resumes one ApiCallerQueueManager and OnDisappearing stops it, both under one lock. Enqueue
 * calls made while no queue exists return a completed task. PreparePanel wraps the page content in
 * a grid with a hidden overlay; ShowWaiting and HideWaiting toggle that overlay on the main
 * thread. Finished calls reach TaskDone, which hands them to ExceptionManager. CleanUp stops the
 * queue, releases the dialog and drops every reference, after which PreparePanel can no longer be
 * used.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.Logic.Services;
using MobileApp.Ui.Controls;
using MobileApp.Ui.Helpers;
using System;

namespace MobileApp.Ui.Pages;

public class PageBase : IApiCallerDone
{
    private ApiCallerQueueManager apiCaller;
    /// <summary>
    /// A weak reference so this helper does not keep the page alive; Page and the callbacks get
    /// null once it is collected or after CleanUp.
    /// </summary>
    WeakReference<Page> page;
    private ActivityIndicator loadingIndicator;
    private readonly object apiCallerLocker = new object();
    private View indicatorContainer;
    /// <summary>
    /// 1 while a queue exists and 0 otherwise; set and reset inside the lock together with
    /// apiCaller.
    /// </summary>
    private int apiLockerCreated;
    private DesignStylePage designStylePage;
    private ProgressDialog progressDialog;

    public EventHandler<EventArgs> ProgressDialogCancelled { get; set; }
    private Grid completeLayout;

    public PageBase(Page page, bool noPageIndicator, DesignStylePage designStylePage)
    {
        this.designStylePage = designStylePage;
        this.page = new WeakReference<Page>(page);
        this.progressDialog = new ProgressDialog(page, designStylePage);
    }

    /// <summary>
    /// Cleanup order: stop the queue, detach and release the dialog, then drop style, page and
    /// layout references; exceptions are swallowed.
    /// </summary>
    public void CleanUp()
    {
        try
        {
            OnDisappearing();
            if (progressDialog != null)
            {
                progressDialog.Cancelled -= ProgressDialogHook_Cancelled;

                progressDialog.CleanUp();
                progressDialog = null;
            }

            // PreparePanel reads designStylePage, so it cannot be called after this point.
            designStylePage = null;
            page = null;

            if (completeLayout != null)
            {
                completeLayout.Children.Clear();
                completeLayout = null;
            }
        }
        catch (Exception)
        {
        }
    }

    public Page Page
    {
        get
        {
            if (page != null)
            {
                page.TryGetTarget(out Page target);
                return target;
            }
            return null;
        }
    }

    public View PreparePanel(View contentLayoutBase, bool loadingVisible = false)
    {
        // The indicator takes its color from the page style's text color, given as hex.
        ArgumentNullException.ThrowIfNull(contentLayoutBase, nameof(contentLayoutBase));

        loadingIndicator = new ActivityIndicator()
        {
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center,
            Color = designStylePage.Text.TextColor.ConvertFromHex()
        };

        // A translucent white ARGB overlay, hidden until ShowWaiting makes it visible.
        indicatorContainer = new ContentView
        {
            BackgroundColor = Color.FromArgb("33ffffff"),
            IsVisible = false,
            Content = loadingIndicator,
            Padding = 0
        };

        completeLayout = new Grid();

        completeLayout.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
        completeLayout.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
        completeLayout.Add(contentLayoutBase, 0, 0);
        // Added second into the same cell, so the overlay draws on top of the content and covers
        // it while waiting.
        completeLayout.Add(indicatorContainer, 0, 0);

        if (loadingVisible)
            ShowWaiting();

        return completeLayout;
    }

    public void OnAppearing()
    {
        lock (apiCallerLocker)
        {
            // Exchange returns the previous value: 0 means no queue exists yet, so appearing twice
            // without disappearing keeps the first queue.
            if (Interlocked.Exchange(ref apiLockerCreated, 1) == 0)
            {
                apiCaller = new ApiCallerQueueManager(this);
                apiCaller.Resume();
            }
        }
    }

    internal Task EnqueueCaller(CallerWaiting call)
    {
        lock (apiCallerLocker)
        {
            // With no queue, before OnAppearing or after OnDisappearing, the call is not queued
            // and a completed task is returned.
            if (apiCaller != null)
                return apiCaller?.EnqueueCaller(call);
        }
        return Task.CompletedTask;
    }

    internal Task EnqueueCallerDelayedForUi(CallerWaiting call)
    {
        lock (apiCallerLocker)
        {
            if (apiCaller != null)
                return apiCaller?.EnqueueCallerDelayed(call, UiConstants.DelayForUiAnimation);
        }
        return Task.CompletedTask;
    }

    public void OnDisappearing()
    {
        lock (apiCallerLocker)
        {
            apiCaller?.Stop();
            apiCaller = null;
            // Resetting the flag lets the next OnAppearing build a fresh queue.
            Interlocked.Exchange(ref apiLockerCreated, 0);
        }
    }

    public void ShowWaiting()
    {
        UiHelper.BeginInvokeOnMainThreadSafe(() =>
        {
            try
            {
                // Null checks make this a no-op if PreparePanel has not been called yet.
                if (loadingIndicator != null)
                {
                    loadingIndicator.IsEnabled = true;
                    loadingIndicator.IsRunning = true;
                }
                if (indicatorContainer != null)
                    indicatorContainer.IsVisible = true;
            }
            catch (ArgumentException)
            {
                // This can happen on Android Randomly... Can't find out why...
            }
        });
    }

    public void HideWaiting()
    {
        UiHelper.BeginInvokeOnMainThreadSafe(() =>
        {
            try
            {
                if (loadingIndicator != null)
                {
                    loadingIndicator.IsEnabled = false;
                    loadingIndicator.IsRunning = false;
                }

                if (indicatorContainer != null)
                    indicatorContainer.IsVisible = false;
            }
            catch (ArgumentException)
            {
                // This can happen on Android Randomly... Can't find out why...            
            }
        });
    }

    public void ProgressDialogShow(Page page, 
        DesignStylePage designStylePage, string title, string message, bool indeterminate, bool allowCancel)
    {
        ProgressDialog newProgressDialog = 
            ProgressDialog.ShowInstance(page, designStylePage, title, message, indeterminate, allowCancel);
        // Removing before adding leaves one subscription on the new dialog.
        newProgressDialog.Cancelled -= ProgressDialogHook_Cancelled;
        newProgressDialog.Cancelled += ProgressDialogHook_Cancelled;

        ProgressDialog oldProgressDialog = progressDialog;
        // After the swap the previous dialog is detached, so only the current one forwards
        // cancellations.
        progressDialog = newProgressDialog;
        if (oldProgressDialog != null) 
            oldProgressDialog.Cancelled -= ProgressDialogHook_Cancelled;
    }

    public void ProgressDialogResume(Page page, 
        DesignStylePage designStylePage)
    {
        // Like ProgressDialogShow, but it restores the dialog through Resume and cleans up the
        // previous instance.
        ProgressDialog oldProgressDialog = progressDialog;
        if (oldProgressDialog != null)
        {
            oldProgressDialog.Cancelled -= ProgressDialogHook_Cancelled;
            oldProgressDialog.CleanUp();
        }

        ProgressDialog newProgressDialog = new ProgressDialog(page, designStylePage);
        newProgressDialog.Resume();
        newProgressDialog.Cancelled -= ProgressDialogHook_Cancelled;
        newProgressDialog.Cancelled += ProgressDialogHook_Cancelled;

        ProgressDialog oldProgressDialog2 = progressDialog;
        progressDialog = newProgressDialog;
        if (oldProgressDialog2 != null)
            oldProgressDialog2.Cancelled -= ProgressDialogHook_Cancelled;
    }

    public void ProgressDialogHide()
    {
        ProgressDialog workingDialog = progressDialog;
        if (workingDialog != null)
        {
            // Detaches before hiding so a cancel after the hide is not forwarded; the field keeps
            // the dialog.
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

    private void ProgressDialogHook_Cancelled(object sender, EventArgs e)
    {
        ProgressDialogCancelled?.Invoke(sender, e);
    }


    public View ContentPrepared()
    {
        return null;
    }

    /// <summary>
    /// Does nothing after CleanUp because page is null. The target can still be null if the page
    /// was collected, and apiCaller is null after OnDisappearing.
    /// </summary>
    public void TaskDone(CallerWaiting callerWaiting, object result, Exception raisedException)
    {
        if (page != null)
        {
            page.TryGetTarget(out Page target);

            // An InitialPage also gets the result through its static logger before the normal
            // handling.
            if (target is InitialPage)
                InitialPage.LogTaskDone(callerWaiting, result, raisedException);

            ExceptionManager.ManageCallResult(target, this, apiCaller, callerWaiting, result, raisedException);
        }
    }

    /// <summary>
    /// Forwards only when the page itself implements IApiCallerDone; otherwise the callback is
    /// dropped.
    /// </summary>
    public void CallInvalidResult(CallerWaiting callerWaiting, object result)
    {
        if (page != null)
        {
            page.TryGetTarget(out Page target);

            (target as IApiCallerDone)?.CallInvalidResult(callerWaiting, result);
        }
    }

    public void CallResultOk(CallerWaiting callerWaiting, object result)
    {
        if (page != null)
        {
            page.TryGetTarget(out Page target);

            (target as IApiCallerDone)?.CallResultOk(callerWaiting, result);
        }
    }

    /// <summary>
    /// Returns null when the page is gone or does not implement IApiCallerDone.
    /// </summary>
    public Uri AlternativeWebpage(CallerWaiting callerWaiting)
    {
        if (page != null)
        {
            page.TryGetTarget(out Page target);

            return (target as IApiCallerDone)?.AlternativeWebpage(callerWaiting);
        }
        return null;
    }
}
