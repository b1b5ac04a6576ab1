namespace MobileApp {
    using System.Collections;
    using System.Windows.Input;

    using Xamarin.Forms;

    /// <summary>
    /// Infinite list view.
    /// </summary>
    public class InfiniteListView : ListView {
        /// <summary>
        /// The load more command property.
        /// </summary>
        public static readonly BindableProperty LoadMoreCommandProperty = BindableProperty.Create(nameof(LoadMoreCommand), typeof(ICommand), typeof(InfiniteListView));

        /// <summary>
        /// Initializes a new instance of the <see cref="T:MobileApp.InfiniteListView"/> class.
        /// </summary>
        public InfiniteListView() => this.ItemAppearing += this.InfiniteListView_ItemAppearing;

        /// <summary>
        /// Gets or sets the load more command.
        /// </summary>
        /// <value>The load more command.</value>
        public ICommand LoadMoreCommand {
            // Unset means null, so no loading happens.
            get => (ICommand)this.GetValue(InfiniteListView.LoadMoreCommandProperty);
            set => this.SetValue(InfiniteListView.LoadMoreCommandProperty, value);
        }

        /// <summary>
        /// Infinite list view item appearing.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void InfiniteListView_ItemAppearing(object sender, ItemVisibilityEventArgs e) {
            // Only sources that implement IList are checked, and the item is compared with the
            // last entry by reference, so a repeated instance also triggers. CanExecute lets the
            // command turn itself off while a page loads, so it does not run twice.
            if (this.ItemsSource is IList items && e.Item == items[items.Count - 1] && this.LoadMoreCommand != null && this.LoadMoreCommand.CanExecute(null)) {
                // The command gets no parameter; it must find the next page on its own.
                this.LoadMoreCommand.Execute(null);
            }
        }
    }
}
