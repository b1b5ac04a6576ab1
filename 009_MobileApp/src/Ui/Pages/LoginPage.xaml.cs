/*
 * Shows the app's login element in a modal page. After the UI animation delay, it searches the
 * current content's filtered pages for the first one whose children include a Login element and
 * places a LoginElement built from it into an otherwise empty stack. It also acts as the root
 * IViewElementParent for that element, reporting the device width, no parent element (-1) and
 * enabled scrolling.
 */
using System.Threading.Tasks;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
#region using framework
using MobileApp.Ui.Extension;
using MobileApp.Logic;
using MobileApp.Ui.Helper;
using MobileApp.Ui.DefaultView;
using Xamarin.Forms;
using MobileApp.Ui.ViewElement;
using MobileApp.Helpers;
#endregion

namespace MobileApp.Ui.Pages
{
    public class LoginPage : ContentPageExtended, IViewElementParent
	{
        StackLayoutDefault stack;

        /// <summary>
        /// Passed unchanged to the LoginElement.
        /// </summary>
        bool noReloadOfContent;

        bool firstAppearing = true;

        public LoginPage(PageAnimationType pageAnimation, bool noReloadOfContent) : base(pageAnimation, LogicState.CurrentDataContent.DesignStyleSafe().PageDefault)
        {
            IsModal = true;

            this.noReloadOfContent = noReloadOfContent;

            stack = new StackLayoutDefault()
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                Padding = 0
            };
            Content = stack;

            // Content is built only after the animation delay and on the UI thread, so the page
            // first appears with an empty stack.
            Task.Delay(UiConstants.DelayForUiAnimation).ContinueWith(task =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    ReloadContent();
                });
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (firstAppearing)
            {
                firstAppearing = false;
            }
        }

        #region IViewElementParent

        public float MaximalWidth()
        {
            return UiHelper.DeviceWidth;
        }

        public void ChildLoaded(int elementId)
        {

        }

        public int ParentElementId()
        {
            return -1;
        }

        public int ParentElementType()
        {
            return -1;
        }

        public bool ScrollEnabled()
        {
            return true;
        }

        /// <summary>
        /// The stack is cleared first so that repeated calls do not add duplicates. The break stops
        /// after the first match, and if no page has a Login child the stack stays empty.
        /// </summary>
        public void ReloadContent()
        {
            stack.Children.Clear();
            foreach (var page in LogicState.CurrentDataContent.FilteredPages)
            {
                if (page.Element != null && page.Element.Childs != null)
                {
                    DataContentPageElement element = NavigationHelper.PageElementByType(ElementType.Login, page.Element.Childs);
                    if (element != null)
                    {
                        stack.Children.Add(new LoginElement(this, element, noReloadOfContent));
                        break;
                    }
                }
            }
        }

        #endregion
    }
}
