// What the platform's own views do on the console device, beside what the screen prints of them:
// - a web view loads its page when it is shown and whenever its source changes (Browser), unless a platform joined
//   to the device (Device.RendererLines: the Android heads') shows it, whose web view loads it; the device has no
//   script engine, so EvaluateJavaScriptAsync answers null;
// - a scroll view scrolls where it is asked: nothing is drawn, so ScrollToAsync ends there at once (ScrollFinished);
// - a date picker that the app focuses from code (one kept hidden, as the platform's date dialog) opens a date
//   dialog on the screen: the date answered is set, back cancels; the picker is focused until the dialog closes.
using System;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsDevice
{
    internal static class NativeViews
    {
        // Called once per element, when it first comes on a page the screen shows.
        internal static void Attach(VisualElement element)
        {
            switch (element)
            {
                case WebView web:
                    ((IWebViewController)web).EvaluateJavaScriptRequested += script => Task.FromResult<string>(null);
                    if (Device.RendererLines != null)
                        break;
                    web.PropertyChanged += (sender, e) =>
                    {
                        if (e.PropertyName == WebView.SourceProperty.PropertyName)
                            Load(web);
                    };
                    Load(web);
                    break;
                case ScrollView scroll:
                    ((IScrollViewController)scroll).ScrollToRequested += (sender, e) =>
                    {
                        var controller = (IScrollViewController)scroll;
                        var position = e.Mode == ScrollToMode.Element ? controller.GetScrollPositionForElement((VisualElement)e.Element, e.Position) : new Point(e.ScrollX, e.ScrollY);
                        controller.SetScrolledPosition(position.X, position.Y);
                        controller.SendScrollFinished();
                    };
                    break;
                case DatePicker date:
                    date.FocusChangeRequested += (sender, e) =>
                    {
                        if (e.Focus && !date.IsFocused)
                        {
                            e.Result = true;
                            AskDate(date);
                        }
                    };
                    break;
            }
        }

        static void Load(WebView web)
        {
            if (web.Source is UrlWebViewSource source && !string.IsNullOrEmpty(source.Url))
                Browser.Load(web, source);
        }

        static async void AskDate(DatePicker date)
        {
            var focus = (IVisualElementController)date;
            focus.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            try
            {
                var format = string.IsNullOrEmpty(date.Format) ? "d" : date.Format;
                var answer = await Screen.Ask("date", $"{date.Date.ToString(format, CultureInfo.CurrentCulture)} ({date.MinimumDate:d} – {date.MaximumDate:d})");
                if (answer != null && DateTime.TryParse(answer, CultureInfo.CurrentCulture, DateTimeStyles.None, out var picked))
                    ((IElementController)date).SetValueFromRenderer(DatePicker.DateProperty, picked.Date);
                else if (answer != null)
                    Screen.Print($"!! not a date: {answer}");
            }
            finally
            {
                focus.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            }
        }
    }
}
