/*
 * ListView that takes its background and separator color from the page's list style. It uses
 * element recycling unless another caching strategy is passed.
 */
using MobileApp.Common.ApiContainer;
using Xamarin.Forms;

namespace MobileApp.Ui.DefaultView
{
    public class ListViewDefault : ListView
    {
        public ListViewDefault(DesignStylePage designStylePage) : this(designStylePage, ListViewCachingStrategy.RecycleElement)
        {
        }

        public ListViewDefault(DesignStylePage designStylePage, ListViewCachingStrategy strategy) : base(strategy)
        {
            BackgroundColor = DesignStyleHelper.ConvertFromHex(designStylePage.List.BackgroundColor);

            SeparatorVisibility = SeparatorVisibility.Default;
            SeparatorColor = DesignStyleHelper.ConvertFromHex(designStylePage.List.SeparatorColor);

            // Only iOS gets an empty-string footer; other platforms have none.
            if (Device.RuntimePlatform == Device.iOS)
            {
                Footer = string.Empty;
            }
        }

        /// <summary>
        /// Measures the list again (after its items changed size).
        /// </summary>
        public void ForceLayout()
        {
            // InvalidateMeasure is protected on VisualElement, so this public method is how
            // outside code asks for a new measure.
            InvalidateMeasure();
        }
    }
}
