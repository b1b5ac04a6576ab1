using MobileApp.Shared.Managers;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Enums;

namespace MobileApp.Shared.ViewModels.Payment.Search;

/// <summary>
/// The advanced search of payment files: the statuses toggled on are those the search asks for.
/// </summary>
public class PaymentFilesSearchAdvancedViewModel(IPaymentFileSearchManager paymentFileSearchManager) : BaseViewModel
{
    public IPaymentFileSearchManager PaymentFileSearchManager { get; } = paymentFileSearchManager;

    public List<PaymentFileStatus> ToggledStatuses => PaymentFileSearchManager.PaymentFilesFilterModel.StatusList;
}
