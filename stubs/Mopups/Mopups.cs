// Stands in for the Mopups package: popup pages, shown as modal pages of the app's window (the device's screen shows
// the top modal page), and the builder call that switches the service on.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;
using Mopups.Pages;

namespace Mopups.Pages
{
    /// <summary>
    /// A page shown above the others; a tap on its background closes it when CloseWhenBackgroundIsClicked is set.
    /// </summary>
    public class PopupPage : ContentPage
    {

        public bool CloseWhenBackgroundIsClicked { get; set; } = true;

        public bool HasSystemPadding { get; set; } = true;

        public bool HasKeyboardOffset { get; set; } = true;
    }
}

namespace Mopups.Interfaces
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        Task PopAsync(bool animate = true);

        Task PopAllAsync(bool animate = true);
    }
}

namespace Mopups.Services
{
    /// <summary>
    /// The popup stack on the current window's modal stack.
    /// </summary>
    public class MopupService : Mopups.Interfaces.IPopupNavigation
    {
        static readonly MopupService Current = new MopupService();
        readonly List<PopupPage> stack = new List<PopupPage>();

        public static Mopups.Interfaces.IPopupNavigation Instance => Current;

        public IReadOnlyList<PopupPage> PopupStack => stack;

        static INavigation Navigation => Application.Current.Windows[0].Page.Navigation;

        public async Task PushAsync(PopupPage page, bool animate = true)
        {
            stack.Add(page);
            await Navigation.PushModalAsync(page, animate);
        }

        public async Task PopAsync(bool animate = true)
        {
            var page = stack.LastOrDefault();
            if (page == null)
                return;
            stack.Remove(page);
            if (Navigation.ModalStack.LastOrDefault() == page)
                await Navigation.PopModalAsync(animate);
        }

        public async Task PopAllAsync(bool animate = true)
        {
            while (stack.Count > 0)
                await PopAsync(animate);
        }
    }
}

namespace Mopups.Hosting
{
    public static class AppHostBuilderExtensions
    {
        /// <summary>
        /// The popups need no handlers of their own here: they are pages.
        /// </summary>
        public static MauiAppBuilder ConfigureMopups(this MauiAppBuilder builder) => builder;
    }
}
