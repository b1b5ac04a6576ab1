/*
 * Holds a filter model, timeline items, period and advanced texts, a result count with its texts,
 * and an IsSearching flag. Search returns a bare Task, so callers of this interface see results
 * only through these properties.
 */
using QuaroNo.Interfaces;
using MobileApp.Shared.Models.Payment;

namespace MobileApp.Shared.Managers;

public interface IPaymentFileSearchManager
    : IManager
{
    PaymentFilesFilterModel PaymentFilesFilterModel { get; set; }
    ObservableCollection<IListItem> TimelineItems { get; set; }
    string PeriodText { get; set; }
    string AdvancedText { get; set; }
    int PaymentFilesCount { get; set; }
    string SearchResultsText { get; set; }
    string AccessibilitySearchResultsText { get; set; }
    bool IsSearching { get; set; }

    Task Search();
}
