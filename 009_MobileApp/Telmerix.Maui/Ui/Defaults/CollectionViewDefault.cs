using MobileApp.Common.ApiContainer;

namespace MobileApp.Ui.Defaults
{
    /// <summary>
    /// Collection of the list style of the page's design, one item selected at a time.
    /// </summary>
    public class CollectionViewDefault : CollectionView
    {
        public CollectionViewDefault(DesignStylePage designStylePage)
        {
            SelectionMode = SelectionMode.Single;
            BackgroundColor = DesignStyleHelper.ConvertFromHex(designStylePage.List.BackgroundColor);
        }

        /// <summary>
        /// Clears the selection, so a tap on the same item selects it again.
        /// </summary>
        public static void ResetCurrentSelection(CollectionViewDefault collectionView)
        {
            if (collectionView != null)
            {
                collectionView.SelectedItem = null;
            }
        }
    }

    /// <summary>
    /// A CollectionViewDefault that the user pulls to refresh (Command runs, IsRefreshing shows it).
    /// </summary>
    public class RefreshCollectionViewDefault : RefreshView
    {
        public RefreshCollectionViewDefault(DesignStylePage designStylePage)
        {
            CollectionViewDefault = new CollectionViewDefault(designStylePage);
            IsRefreshEnabled = false;
            Content = CollectionViewDefault;
        }

        public CollectionViewDefault CollectionViewDefault { get; }
    }

    /// <summary>
    /// List in the list style of the page's design.
    /// </summary>
    public class ListViewDefault : ListView
    {
        public ListViewDefault(DesignStylePage designStylePage)
        {
            BackgroundColor = DesignStyleHelper.ConvertFromHex(designStylePage.List.BackgroundColor);
            SeparatorColor = DesignStyleHelper.ConvertFromHex(designStylePage.List.SeparatorColor);
            HasUnevenRows = false;
        }
    }
}
