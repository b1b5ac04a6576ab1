// Stand-in for the Rg.Plugins.Popup package: popup pages shown over the current page, written from its callers.
// The device (stubs/FormsDevice) is its platform part: it shows PopupNavigation's stack over the app's pages.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("FormsDevice")]

namespace Rg.Plugins.Popup.Pages
{
    /// <summary>
    /// A content page shown above the current page, as a layer: the page below stays shown.
    /// </summary>
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty IsAnimationEnabledProperty =
            BindableProperty.Create(nameof(IsAnimationEnabled), typeof(bool), typeof(PopupPage), true);

        public static readonly BindableProperty HasSystemPaddingProperty =
            BindableProperty.Create(nameof(HasSystemPadding), typeof(bool), typeof(PopupPage), true);

        public bool IsAnimationEnabled
        {
            get { return (bool)GetValue(IsAnimationEnabledProperty); }
            set { SetValue(IsAnimationEnabledProperty, value); }
        }

        public bool HasSystemPadding
        {
            get { return (bool)GetValue(HasSystemPaddingProperty); }
            set { SetValue(HasSystemPaddingProperty, value); }
        }

        /// <summary>Run on the content when the popup is shown and closed with animation.</summary>
        public Rg.Plugins.Popup.Interfaces.Animations.IPopupAnimation Animation { get; set; }

        /// <summary>A tap outside the content: true closes the popup.</summary>
        protected virtual bool OnBackgroundClicked()
        {
            return true;
        }

        /// <summary>The device's back button: unless the page takes it, the popup handles it as a tap outside.</summary>
        protected override bool OnBackButtonPressed()
        {
            return false;
        }

        internal bool SendBackgroundClicked()
        {
            return OnBackgroundClicked();
        }
    }
}

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        Task PopAsync(bool animate = true);

        Task PopAllAsync(bool animate = true);

        Task RemovePageAsync(PopupPage page, bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Services
{
    /// <summary>
    /// Keeps the stack of shown popups, a layer over the app's pages: the page below stays on screen (it neither
    /// disappears nor appears again), and the device shows the top popup over it. The device's back button on a
    /// popup goes through the popup's background handling: OnBackgroundClicked decides whether it closes.
    /// </summary>
    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupNavigationImpl();

        public static Task PopAsync(bool animate = true)
        {
            return Instance.PopAsync(animate);
        }

        private class PopupNavigationImpl : IPopupNavigation
        {
            private readonly List<PopupPage> stack = new List<PopupPage>();

            public IReadOnlyList<PopupPage> PopupStack => stack.ToList();

            public async Task PushAsync(PopupPage page, bool animate = true)
            {
                // Over the app: its resources and styles reach the popup, as they reach its pages.
                page.Parent = Application.Current;
                stack.Add(page);
                if (animate && page.IsAnimationEnabled && page.Animation != null)
                {
                    await page.Animation.Appearing(page.Content, page);
                }
            }

            public async Task PopAllAsync(bool animate = true)
            {
                while (stack.Count > 0)
                {
                    await PopAsync(animate);
                }
            }

            /// <summary>Closes the given popup wherever it stands in the stack; a popup not shown is ignored.</summary>
            public async Task RemovePageAsync(PopupPage page, bool animate = true)
            {
                // Called from any thread; the popup closes on the main thread.
                if (Device.IsInvokeRequired)
                {
                    await Device.InvokeOnMainThreadAsync(() => RemovePageAsync(page, animate));
                    return;
                }

                if (!stack.Remove(page))
                {
                    return;
                }

                if (animate && page.IsAnimationEnabled && page.Animation != null)
                {
                    await page.Animation.Disappearing(page.Content, page);
                }
            }

            public async Task PopAsync(bool animate = true)
            {
                if (stack.Count == 0)
                {
                    return;
                }

                var page = stack[stack.Count - 1];
                stack.RemoveAt(stack.Count - 1);
                if (animate && page.IsAnimationEnabled && page.Animation != null)
                {
                    await page.Animation.Disappearing(page.Content, page);
                }
            }
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtension
    {
        public static Task PushPopupAsync(this INavigation sender, PopupPage page, bool animate = true)
        {
            return PopupNavigation.Instance.PushAsync(page, animate);
        }

        public static Task PopPopupAsync(this INavigation sender, bool animate = true)
        {
            return PopupNavigation.Instance.PopAsync(animate);
        }

        public static Task PopAllPopupAsync(this INavigation sender, bool animate = true)
        {
            return PopupNavigation.Instance.PopAllAsync(animate);
        }
    }
}
