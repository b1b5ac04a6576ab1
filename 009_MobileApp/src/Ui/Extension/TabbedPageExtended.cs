/*
 * A TabbedPage coloured from a page design style, with a page-changed callback and a PagesModified
 * event raised by outside callers.
 */
using System;
using MobileApp.Common.ApiContainer;
using Xamarin.Forms;

namespace MobileApp.Ui.Extension
{
    public class TabbedPageExtended : TabbedPage
    {
        public Action<int> PageChanged { get; set; }

        /// <summary>
        /// The page background comes from the style's Background colour. The tab bar and its text
        /// take the style's Button colours. The style must be non-null.
        /// </summary>
        public TabbedPageExtended(DesignStylePage designStylePage)
        {
            BackgroundColor = DesignStyleHelper.ConvertFromHex(designStylePage.Background.BackgroundColor);
            BarBackgroundColor = DesignStyleHelper.ConvertFromHex(designStylePage.Button.BackgroundColor);
            BarTextColor = DesignStyleHelper.ConvertFromHex(designStylePage.Button.TextColor);
        }

        public event EventHandler PagesModified;

        public void OnPagesModified()
        {
            // Raised with null EventArgs, and skipped when no handler is attached.
            PagesModified?.Invoke(this, null);
        }

        public void OnPageChanged(int currentPage)
        {
            PageChanged?.Invoke(currentPage);
        }
    }
}
