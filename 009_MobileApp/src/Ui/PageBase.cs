/*
 * Helper tied to a Xamarin.Forms page that holds the page only weakly, wraps the page content in a
 * grid with a loading overlay, and manages an ApiCallerQueueManager whose life follows page
 * visibility. OnAppearing creates and resumes the queue once, and OnDisappearing stops and drops
 * it; enqueue calls made while there is no queue return completed tasks. The helper is passed to
 * the queue as its IApiCallerDone. TaskDone goes to ExceptionManager.ManageCallResult, and the
 * other three callbacks are forwarded to the page when it implements IApiCallerDone.
 */
using MobileApp.Logic;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Logic.Service;
using MobileApp.Ui.Helper;
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MobileApp.Ui
{
    public class PageBase : IApiCallerDone
    {
        /// <summary>
        /// Guards apiCaller and the creation flag, which OnAppearing, OnDisappearing and both
        /// enqueue methods share.
        /// </summary>
        private object apiCallerLocker = new object();
        private IProgressDialogHook progressDialogHook;

        private ApiCallerQueueManager apiCaller;
        /// <summary>
        /// Weak reference so this helper does not keep the page alive; Page and the callbacks see
        /// null once the page has been collected.
        /// </summary>
        private WeakReference<Page> page;
        private ActivityIndicator loadingIndicator;
        private View indicatorContainer;
        /// <summary>
        /// Flag that is 1 while a queue exists: OnAppearing sets it when it creates one, and
        /// OnDisappearing resets it to 0.
        /// </summary>
        private int apiLockerCreated;
        private Common.ApiContainer.DesignStylePage designStylePage;

        /// <summary>
        /// The design style is kept for PreparePanel, which takes the indicator colour from its
        /// text colour.
        /// </summary>
        public PageBase(Page page, bool noPageIndicator, Common.ApiContainer.DesignStylePage designStylePage)
        {
            this.designStylePage = designStylePage;
            this.page = new WeakReference<Page>(page);
        }

        /// <summary>
        /// Returns null once the page has been collected.
        /// </summary>
        public Page Page
        {
            get
            {
                Page page;
                this.page.TryGetTarget(out page);
                return page;
            }
        }

        public IProgressDialogHook ProgressDialogHook
        {
            get
            {
                // Resolved from DependencyService on first access and cached; if the lookup
                // returns null, it is repeated on the next access.
                return progressDialogHook ?? (progressDialogHook = DependencyService.Get<IProgressDialogHook>());
            }
        }

        /// <summary>
        /// Builds a one-cell star-sized grid that holds both the content and the loading overlay in
        /// cell (0,0); the caller must use the returned grid as the page content. ShowWaiting and
        /// HideWaiting do nothing before this method runs, because the indicator fields are still
        /// null.
        /// </summary>
        public View PreparePanel(View contentLayoutBase, bool loadingVisible = false)
        {
            if (contentLayoutBase == null)
            {
                throw new ArgumentNullException("contentLayoutBase");
            }

            loadingIndicator = new ActivityIndicator()
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Color = Common.ApiContainer.DesignStyleHelper.ConvertFromHex(designStylePage.Text.TextColor),
            };

            // Translucent white overlay that fills the whole cell, so it covers the content; it
            // stays hidden until ShowWaiting.
            indicatorContainer = new ContentView()
            {
                BackgroundColor = Color.FromHex("33ffffff"),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false,
                Content = loadingIndicator,
                Padding = 0d,
            };

            Grid layout = new Grid()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            layout.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
            layout.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            layout.Children.Add(contentLayoutBase, 0, 0);
            // Added after the content so that it is drawn on top of it.
            layout.Children.Add(indicatorContainer, 0, 0);

            if (loadingVisible)
            {
                // ShowWaiting posts to the main thread, so the overlay appears only after that
                // dispatch runs.
                ShowWaiting();
            }

            return layout;
        }

        public void OnAppearing()
        {
            lock (apiCallerLocker)
            {
                // Interlocked.Exchange returns the previous value, so a queue is created only when
                // the flag was 0; a second OnAppearing without an OnDisappearing in between keeps
                // the existing queue.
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
                // With no queue, before OnAppearing or after OnDisappearing, the call is not
                // queued, and an already completed task is returned so callers that await it
                // continue at once.
                return apiCaller != null ? apiCaller?.EnqueueCaller(call) : Task.CompletedTask;
            }
        }

        internal Task EnqueueCallerDelayedForUi(CallerWaiting call)
        {
            lock (apiCallerLocker)
            {
                // Same as EnqueueCaller, but the queue is given the
                // UiConstants.DelayForUiAnimation delay, which is 50 on iOS and 500 elsewhere.
                return apiCaller != null ? apiCaller?.EnqueueCallerDelayed(call, UiConstants.DelayForUiAnimation) : Task.CompletedTask;
            }
        }

        public void OnDisappearing()
        {
            lock (apiCallerLocker)
            {
                // Stopping and clearing the queue makes later enqueues return completed tasks, and
                // resetting the flag lets the next OnAppearing build a fresh queue.
                apiCaller?.Stop();
                apiCaller = null;
                Interlocked.Exchange(ref apiLockerCreated, 0);
            }
        }

        public void ShowWaiting()
        {
            // Control properties are changed on the main thread through UiHelper; an
            // ArgumentException raised while updating them is caught and ignored.
            UiHelper.BeginInvokeOnMainThreadSafe(() =>
            {
                try
                {
                    if (loadingIndicator != null)
                    {
                        loadingIndicator.IsEnabled = true;
                        loadingIndicator.IsRunning = true;
                    }

                    if (indicatorContainer != null)
                    {
                        indicatorContainer.IsVisible = true;
                    }
                }
                catch (ArgumentException) { }
            });
        }

        public void HideWaiting()
        {
            // Mirror of ShowWaiting: it stops the indicator and hides the overlay on the main
            // thread.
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
                    {
                        indicatorContainer.IsVisible = false;
                    }
                }
                catch (ArgumentException) { }
            });
        }

        /// <summary>
        /// Passes the page, which may be null, this helper and the current queue to
        /// ExceptionManager.ManageCallResult, which handles the result or the exception.
        /// </summary>
        public void TaskDone(CallerWaiting callerWaiting, object result, Exception raisedException)
        {
            Page mainForm;
            page.TryGetTarget(out mainForm);

            Helper.ExceptionManager.ManageCallResult(mainForm, this, apiCaller, callerWaiting, result, raisedException);
        }

        /// <summary>
        /// Forwards to the page only when it implements IApiCallerDone; otherwise nothing happens.
        /// </summary>
        public void CallInvalidResult(CallerWaiting callerWaiting, object result)
        {
            Page mainForm;
            page.TryGetTarget(out mainForm);

            (mainForm as IApiCallerDone)?.CallInvalidResult(callerWaiting, result);
        }

        public void CallResultOk(CallerWaiting callerWaiting, object result)
        {
            Page mainForm;
            page.TryGetTarget(out mainForm);

            (mainForm as IApiCallerDone)?.CallResultOk(callerWaiting, result);
        }

        /// <summary>
        /// Returns null when the page is gone or does not implement IApiCallerDone.
        /// </summary>
        public Uri AlternativeWebpage(CallerWaiting callerWaiting)
        {
            Page mainForm;
            page.TryGetTarget(out mainForm);

            return (mainForm as IApiCallerDone)?.AlternativeWebpage(callerWaiting);
        }
    }
}
