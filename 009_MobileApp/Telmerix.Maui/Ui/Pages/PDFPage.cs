/*
 * A PDF is shown inside the app when there is a network, and the shared login element is hosted on
 * a page of its own. The PDF page checks connectivity once, at construction, and otherwise shows
 * the network error text. The login page searches the content's filtered pages for the first login
 * element and hosts it, acting as that element's parent with fixed answers and no-op progress
 * dialog methods.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.PlatformControls;

namespace MobileApp.Ui.Pages
{
    /// <summary>
    /// A PDF document of the content (the element's Url) shown in the app (PdfWebView), or the network error
    /// without a network; as the Xamarin.Forms generation's PDFPage.
    /// </summary>
    public class PDFPage : ContentPageExtended
    {
        public PDFPage(INavigation navigation, DataContentPageElement contentPageElement) : base(navigation, contentPageElement)
        {
            ArgumentNullException.ThrowIfNull(contentPageElement, nameof(contentPageElement));
            var style = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;
            Title = UiHelper.FormatBarTitle(contentPageElement.Title, style);
            BackgroundColor = DesignStyleHelper.ConvertFromHex(style.Background.BackgroundColor);
            // Connectivity is checked only here, so a network that returns later does not reload
            // this page.
            if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
            {
                Content = new PdfWebView { Uri = contentPageElement.Url, HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill };
            }
            else
            {
                Content = new LabelDefault(style) { Text = GlobalResources.NetworkError, Margin = new Thickness(10) };
            }
        }
    }

    /// <summary>
    /// The account's log-in page: the first login element of the content's pages, as the Xamarin.Forms
    /// generation's LoginPage (opened where a page needs an account).
    /// </summary>
    public class LoginPage : ContentPageExtended, IViewElementParent
    {
        private readonly VerticalStackLayout stack = new VerticalStackLayout();
        private readonly INavigation navigation;

        public LoginPage(INavigation navigation, bool noReloadOfContent) : base(navigation, LogicState.CurrentDataContent.DesignStyleSafe().PageDefault)
        {
            this.navigation = navigation;
            Content = new ScrollView { Content = stack };
            // Pages are searched in order and the search stops at the first page whose element has
            // a login child. If no page has one, the page stays empty and untitled.
            foreach (var page in LogicState.CurrentDataContent.FilteredPages)
            {
                var login = page.Element?.Childs?.FirstOrDefault(c => c.ElementType == ElementType.Login);
                if (login != null)
                {
                    Title = UiHelper.FormatBarTitle(login.Title);
                    stack.Children.Add(new LoginElement(navigation, this, login, noReloadOfContent));
                    break;
                }
            }
        }

        /// <summary>
        /// Reports -1 for both id and type, because this page is not itself a content element.
        /// </summary>
        public int ParentElementId() => -1;

        public int ParentElementType() => -1;

        public float MaximalWidth() => UiHelper.DeviceWidth;

        public void ChildLoaded(int elementId)
        {
        }

        public bool ScrollEnabled() => true;

        /// <summary>
        /// The progress dialog requests from the hosted element are accepted and ignored.
        /// </summary>
        public void ProgressDialogShow(string title, string message, bool indeterminate, bool allowCancel)
        {
        }

        public void ProgressDialogResume()
        {
        }

        public void ProgressDialogHide()
        {
        }

        public void ProgressDialogDisplayLabels(string title, string message)
        {
        }

        public void ProgressDialogCurrentProgress(int current, int max)
        {
        }

        /// <summary>
        /// Returns the scroll view set in the constructor.
        /// </summary>
        public View ContentPrepared() => Content;
    }
}
