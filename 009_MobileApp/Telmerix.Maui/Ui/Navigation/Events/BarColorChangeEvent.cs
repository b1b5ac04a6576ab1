namespace MobileApp.Ui.Navigation.Events
{
    /// <summary>
    /// Message (WeakReferenceMessenger) of a page asking for the colours of the navigation and status bars;
    /// the navigation menu applies them.
    /// </summary>
    public class BarColorChangeEvent
    {
        public Color BackgroundColor { get; set; }

        public Color TextColor { get; set; }

        public Color StatusBackgroundColor { get; set; }

        /// <summary>
        /// The label showing the bar's title, when the page has its own.
        /// </summary>
        public Label BarTextLabel { get; set; }
    }
}
