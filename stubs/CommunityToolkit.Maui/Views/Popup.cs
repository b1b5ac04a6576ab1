// Stands in for the CommunityToolkit.Maui package: Popup, a view shown above the current page that hands a result back when closed.
using System;
using System.Collections.Generic;
using System.Linq;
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

        public static readonly BindableProperty CanBeDismissedByTappingOutsideOfPopupProperty =
            BindableProperty.Create(nameof(CanBeDismissedByTappingOutsideOfPopup), typeof(bool), typeof(Popup), true);

        private TaskCompletionSource<object> _result = new TaskCompletionSource<object>();

        /// <summary>
        /// Raised once the popup has been closed.
        /// </summary>
        public event EventHandler<EventArgs> Closed;

        /// <summary>
        /// A tap outside the content (the back button on the console device) closes the popup.
        /// </summary>
        public bool CanBeDismissedByTappingOutsideOfPopup
        {
            get => (bool)GetValue(CanBeDismissedByTappingOutsideOfPopupProperty);
            set => SetValue(CanBeDismissedByTappingOutsideOfPopupProperty, value);
        }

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
            if (_result.TrySetResult(result))
                Closed?.Invoke(this, EventArgs.Empty);
        }
    }

    public static class PopupExtensions
    {
        // The popups on screen, the last shown last.
        internal static readonly List<Popup> Shown = new List<Popup>();

        /// <summary>
        /// Shows the popup on a modal page above the given page and waits until it is closed.
        /// </summary>
        public static async Task<object> ShowPopupAsync(this Page page, Popup popup)
        {
            popup.Reset();
            var host = new PopupHost(popup) { Content = popup, BackgroundColor = popup.Color };
            Shown.Add(popup);
            await page.Navigation.PushModalAsync(host, false);

            var result = await popup.Result;
            Shown.Remove(popup);
            host.Content = null;
            if (page.Navigation.ModalStack.Contains(host))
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
                if (popup.CanBeDismissedByTappingOutsideOfPopup)
                    popup.Close();
                return true;
            }
        }
    }
}

namespace CommunityToolkit.Maui.Extensions
{
    public static class PopupExtensions
    {
        /// <summary>
        /// Closes the popup shown last (over this page or another); nothing happens when none is shown.
        /// </summary>
        public static Task ClosePopupAsync(this Page page, object result = null)
        {
            Views.PopupExtensions.Shown.LastOrDefault()?.Close(result);
            return Task.CompletedTask;
        }
    }
}
