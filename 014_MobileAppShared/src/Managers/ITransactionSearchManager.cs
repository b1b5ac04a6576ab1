using System.Collections.ObjectModel;
using System.Threading.Tasks;
using QuaroNo.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Transactions.Models;

namespace MobileApp.Shared.Managers
{
    /// <summary>
    /// Contract for the transaction search screen. Search starts over from the first page and
    /// replaces TimelineItems, while SearchMore appends the following month to the same collection.
    /// IsSearching is set once a search has run at least once, so it tells the screen whether to
    /// show results rather than whether a request is in flight. TransactionCount and the results
    /// texts follow each search.
    /// </summary>
    public interface ITransactionSearchManager : IManager
    {
        #region Properties

        /// <summary>
        /// Gets or sets the transactions.
        /// </summary>
        public ObservableCollection<IListItem> TimelineItems { get; set; }

        /// <summary>
        /// Gets or sets the filter model.
        /// </summary>
        public TransactionsFilterModel TransactionsFilterModel { get; set; }

        /// <summary>
        /// Gets or sets the period text.
        /// </summary>
        public string PeriodText { get; set; }

        /// <summary>
        /// Gets or sets the advanced filters text.
        /// </summary>
        public string AdvancedText { get; set; }

        /// <summary>
        /// Gets or sets whether search was executed at least once.
        /// </summary>
        public bool IsSearching { get; set; }

        /// <summary>
        /// Gets or sets the transaction count.
        /// </summary>
        public int TransactionCount { get; set; }

        /// <summary>
        /// Gets or sets the remaining items threshold.
        /// </summary>
        public int RemainingItemsThreshold { get; set; }

        /// <summary>
        /// Gets or sets the search results count text.
        /// </summary>
        public string SearchResultsText { get; set; }

        /// <summary>
        /// Gets or sets the accessibility search results count text.
        /// </summary>
        public string AccessibilitySearchResultsText { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// Makes a new search request and resets on first page.
        /// </summary>
        public Task Search();

        /// <summary>
        /// Makes a subsequent search request to load transactions for following month.
        /// </summary>
        public Task SearchMore();
        #endregion
    }
}
