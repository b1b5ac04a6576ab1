/*
 * Shows a modal progress popup with an optional title and message, plus either a determinate bar
 * or a spinner, styled from a design style page. Callers create it with ShowInstance, update it
 * with CurrentProgress or DisplayLabels, and close it with Hide. Show and CurrentProgress also
 * copy their arguments into static fields, so ResumeInstance can rebuild an equal dialog on a new
 * instance. Opening and closing both go through ShowOrHidePage, which picks the host page and
 * schedules the popup call on the main thread. The progressDialogShown flag separates a close made
 * by Hide from one made by the user, and only the user's close raises Cancelled.
 */
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Views;
using MobileApp.Common.ApiContainer;
using MobileApp.Ui.Defaults;
using MobileApp.Ui.Helpers;
using MobileApp.Ui.Navigation;
using MobileApp.Ui.Resources.Languages;

namespace MobileApp.Ui.Controls;

public class ProgressDialog : Popup
{
    private LabelDefault title;
    private LabelDefault message;
    private ProgressBar progressBar;
    private ActivityIndicator activityIndicator;
    /// <summary>
    /// Held weakly so an open dialog does not keep its page alive; CleanUp clears it.
    /// </summary>
    private WeakReference<Page> page;
    /// <summary>
    /// True from Show until Hide; both the delayed open action and the Closed handler read it.
    /// </summary>
    private bool progressDialogShown;
    
    private DesignStylePage localDesignStylePage;
  
    /// <summary>
    /// Shared by all instances: the last arguments given to Show and CurrentProgress, which Resume
    /// replays.
    /// </summary>
    private static string lastTitleForResume;
    private static string lastMessageForResume;
    private static bool lastIndeterminateForResume;
    private static bool lastAllowCancelForResume;
    private static int lastCurrentForResume;
    private static int lastMaxForResume;

    /// <summary>
    /// Raised with a null sender and null args when the popup closes while still marked as shown,
    /// for example after a tap outside it when allowCancel was true.
    /// </summary>
    public EventHandler<EventArgs> Cancelled { get; set; }

    public ProgressDialog(Page page, DesignStylePage designStylePage)
    {
        this.page = new WeakReference<Page>(page);

        localDesignStylePage = designStylePage;

        BuildLayout(designStylePage);
    }
    // fixed a bug when the page is closed before the last dialog is closed
    // that created a need to cleanup the page after the dialog is closed
    // a null should be explicitly assigned if other memory leak occur because of the ProgressDialog
    public void CleanUp()
    {
        page.SetTarget(null);
        page = null;
    }

    /// <summary>
    /// The host is the navigation menu while its stack holds at most one page, otherwise the page
    /// given to the constructor if it still exists; with neither, nothing happens. If show is true,
    /// hide is ignored, and when both are false nothing is done.
    /// </summary>
    private void ShowOrHidePage(bool show, bool hide)
    {
        Page targetPage = null;
        var navigation = NavigationState.NavigationMenu?.Navigation;
        if (navigation != null)
        {
            var count = NavigationHelper.NavigationStackSafeCount(navigation);
            if (navigation.NavigationStack != null && count <= 1)
            {
                targetPage = NavigationState.NavigationMenu;
            }
        }

        targetPage ??= page.TryGetTarget(out var outputPage)
            ? outputPage
            : null;

        if (targetPage == null)
        {
            return;
        }

        if (show)
        {
            progressDialogShown = true;
            //Fix a bug where the progress bar was not visible after navigation
            if (Content == null)
                BuildLayout(localDesignStylePage);
            
            // Opening and closing run on the main thread after a 50 ms delay; the two delays may end in either
            // order, so the opening is dropped when a hide came meanwhile.
            UiHelper.BeginInvokeOnMainThreadSafeForceBeginDelay(50,
                new Action(async () => 
                {
                    if (progressDialogShown)
                    {
                        await targetPage.ShowPopupAsync(this);
                    }
                }));

        }
        else if (hide)
        {
            // Cleared before closing so ProgressDialog_Closed treats this as a requested close and
            // does not raise Cancelled, and so a pending open action skips ShowPopupAsync.
            progressDialogShown = false;
            UiHelper.BeginInvokeOnMainThreadSafeForceBeginDelay(50,
                new Action(async () => 
                {
                    await targetPage.ClosePopupAsync();
                }));
           
        }
    }

    private void BuildLayout(DesignStylePage designStylePage)
    {
        // Without a design page a fallback is used: a white background, gray title text, and gray
        // buttons with white text.
        designStylePage ??= new DesignStylePage { List = new DesignStyleList 
            { ItemBackgroundColor = "#FFFFFF",
                ItemTitleTextColor = "#AAAAAA" }, Button = new DesignStyleButton
            {
                BackgroundColor = "#AAAAAA",
                TextColor = "#FFFFFF"
            } } ;

        var backgroundColor = designStylePage.List.ItemBackgroundColorReal.ConvertFromHex();
        var titleMessageTextColor = designStylePage.List.ItemTitleTextColor.ConvertFromHex();

        // The button background is used unless it is dark. In the fallback, #AAAAAA has a
        // luminosity of 170/255 ≈ 0.67, which is above 0.6, so the bar is gray; a darker
        // background such as #333333 (0.2) would give the button text color instead.
        Color progressBarColor;
        if (designStylePage.Button.BackgroundColor.ConvertFromHex().GetLuminosity() <= 0.6)
        {
            progressBarColor = designStylePage.Button.TextColor.ConvertFromHex();
        }
        else
        {
            progressBarColor = designStylePage.Button.BackgroundColor.ConvertFromHex();
        }

        var grid = new Grid
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
            },
            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
            },
            BackgroundColor = backgroundColor,
            Padding = new Thickness(10)
        };

        // The title inverts the list colors: its background is the text color and its text is the
        // background color.
        title = new LabelDefault(designStylePage)
        {
            BackgroundColor = titleMessageTextColor,
            TextColor = backgroundColor,
            FontAttributes = FontAttributes.Bold,
            HorizontalOptions = LayoutOptions.Fill,
            HorizontalTextAlignment = TextAlignment.Center,
            FontSize = 16,
            Margin = new Thickness(5)
        };

        grid.Add(title, 0, 0);

        message = new LabelDefault(designStylePage)
        {
            TextColor = titleMessageTextColor,
            FontAttributes = FontAttributes.Bold,
            HorizontalOptions = LayoutOptions.Fill,
            FontSize = 14,
            Margin = new Thickness(5)
        };

        grid.Add(message, 0, 1);

        // The track behind the bar is white for a dark bar color and black for a light one, so the
        // filled part stays visible.
        progressBar = new ProgressBar
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Start,
            HeightRequest = 30,
            ProgressColor = progressBarColor,
            BackgroundColor = progressBarColor.GetLuminosity() <= 0.6 ? Colors.White : Colors.Black,
            IsVisible = false
        };

        grid.Add(progressBar, 0, 2);

        activityIndicator = new ActivityIndicator
        {
            HorizontalOptions = LayoutOptions.Center,
            Color = progressBarColor,
            IsVisible = false
        };

        // The spinner and the bar share row 2, and Show makes only one of them visible.
        grid.Add(activityIndicator, 0, 2);

        // BuildLayout can run again from ShowOrHidePage, so the handler is removed before it is
        // added to keep a single subscription.
        this.Closed -= ProgressDialog_Closed;
        this.Closed += ProgressDialog_Closed;

        var border = new Border
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Content = grid,
            Stroke = Colors.DarkGray,
            StrokeThickness = 1
        };
        border.MinimumWidthRequest = 300;
        Content = border;
    }

    private void ProgressDialog_Closed(object sender, EventArgs e)
    {
        if (progressDialogShown)
        {
            Cancelled?.Invoke(null, null);
        }
    }

    /// <summary>
    /// Records its arguments for Resume, then fills the labels, hiding any whose text is null or
    /// empty. indeterminate shows the running spinner and hides the bar; otherwise the bar shows.
    /// allowCancel decides whether a tap outside closes the popup.
    /// </summary>
    public void Show(string title, string message, bool indeterminate, bool allowCancel)
    {
        lastTitleForResume = title;
        lastMessageForResume = message;
        lastIndeterminateForResume = indeterminate;
        lastAllowCancelForResume = allowCancel;

        if (!string.IsNullOrEmpty(title))
        {
            this.title.Text = title;
            this.title.IsVisible = true;
        }
        else
        {
            this.title.IsVisible = false;
        }

        if (!string.IsNullOrEmpty(message))
        {
            this.message.Text = message;
            this.message.IsVisible = true;
        }
        else
        {
            this.message.IsVisible = false;
        }

        if (indeterminate)
        {
            progressBar.IsVisible = false;
            activityIndicator.IsVisible = true;
            activityIndicator.IsRunning = true;
        }
        else
        {
            activityIndicator.IsVisible = false;
            activityIndicator.IsRunning = false;
            progressBar.IsVisible = true;
        }

        CanBeDismissedByTappingOutsideOfPopup = allowCancel;

        ShowOrHidePage(true, false);
    }

    public static ProgressDialog ShowInstance(Page page, DesignStylePage designStylePage, string title, string message, bool indeterminate, bool allowCancel)
    {
        // A fresh dialog starts with no recorded progress, so a later Resume replays 0 of 0 until
        // CurrentProgress is called.
        lastCurrentForResume = 0;
        lastMaxForResume = 0;
        
        var progressDialog = new ProgressDialog(page, designStylePage);
        progressDialog.Show(title, message, indeterminate, allowCancel);
        
        return progressDialog;
    }

    public static ProgressDialog ResumeInstance(Page page, DesignStylePage designStylePage)
    {
        var progressDialog = new ProgressDialog(page, designStylePage);
        
        progressDialog.Resume();
   
        return progressDialog;
    }

    /// <summary>
    /// Changes the visible text only; unlike Show it records nothing, so Resume restores the texts
    /// last given to Show.
    /// </summary>
    public void DisplayLabels(string title, string message)
    {
        if (!string.IsNullOrEmpty(title))
        {
            this.title.Text = title;
            this.title.IsVisible = true;
        }
        else
        {
            this.title.IsVisible = false;
        }

        if (!string.IsNullOrEmpty(message))
        {
            this.message.Text = message;
            this.message.IsVisible = true;
        }
        else
        {
            this.message.IsVisible = false;
        }
    }

    public void Hide()
    {
        ShowOrHidePage(false, true);
    }

    /// <summary>
    /// Progress is applied before Show, so Show's indeterminate setting decides last whether the
    /// bar or the spinner is visible.
    /// </summary>
    public void Resume()
    {
        CurrentProgress(lastCurrentForResume, lastMaxForResume);
        
        Show(lastTitleForResume, lastMessageForResume, lastIndeterminateForResume, lastAllowCancelForResume);
    }
    
    /// <summary>
    /// Progress is current divided by max, for example 3 of 4 gives 0.75. When max is 0 or less the
    /// bar is left untouched, which avoids dividing by zero, but the values are still recorded.
    /// </summary>
    public void CurrentProgress(int current, int max)
    {
        lastCurrentForResume = current;
        lastMaxForResume = max;
        
        if (max > 0)
        {
            progressBar.Progress = (double)current / max;
            progressBar.IsVisible = true;
        }
    }
}
