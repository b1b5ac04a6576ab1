// Stands in for the CommunityToolkit.Maui package: Popup, a view shown above the current page that hands a result back when closed.
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace CommunityToolkit.Maui.Views
{
    /// <summary>
    /// Its content is a plain view; shown through ShowPopupAsync it sits on a modal page until
    /// Close removes it.
    /// </summary>
    public class Popup : ContentView
    {
        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(Popup), Colors.White);

        public static readonly BindableProperty SizeProperty =
            BindableProperty.Create(nameof(Size), typeof(Size), typeof(Popup), default(Size));

        private TaskCompletionSource<object> _result = new TaskCompletionSource<object>();

        /// <summary>
        /// Colour of the area behind the content.
        /// </summary>
        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        public Size Size
        {
            get => (Size)GetValue(SizeProperty);
            set => SetValue(SizeProperty, value);
        }

        internal Task<object> Result => _result.Task;

        internal void Reset()
        {
            _result = new TaskCompletionSource<object>();
        }

        /// <summary>
        /// Closes the popup; whoever awaits ShowPopupAsync gets the result (null when none is given).
        /// </summary>
        public void Close(object result = null)
        {
            _result.TrySetResult(result);
        }
    }

    public static class PopupExtensions
    {
        /// <summary>
        /// Shows the popup on a modal page above the given page and waits until it is closed.
        /// </summary>
        public static async Task<object> ShowPopupAsync(this Page page, Popup popup)
        {
            popup.Reset();
            var host = new PopupHost(popup) { Content = popup, BackgroundColor = popup.Color };
            await page.Navigation.PushModalAsync(host, false);

            var result = await popup.Result;
            host.Content = null;
            await page.Navigation.PopModalAsync(false);
            return result;
        }

        /// <summary>
        /// The modal page a popup sits on: the back button closes the popup (without a result).
        /// </summary>
        private sealed class PopupHost(Popup popup) : ContentPage
        {
            protected override bool OnBackButtonPressed()
            {
                popup.Close();
                return true;
            }
        }
    }
}
