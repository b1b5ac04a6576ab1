using MobileApp.Shared.Models.Common;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Enums;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models;

namespace MobileApp.Shared.Models.Payment;

public class PaymentFileModelListItem(PaymentFileModel item, bool isSelected = false) : SelectableListItem<PaymentFileModel>(item, isSelected);

public class PaymentFileSubsetModelListItem(PaymentFileSubsetModel item, bool isSelected = false) : SelectableListItem<PaymentFileSubsetModel>(item, isSelected);

/// <summary>
/// What the payment file search asks for: part of a name, a creation period and statuses.
/// </summary>
public class PaymentFilesFilterModel
{
    public string Name { get; set; }

    public DateTime? DateFrom { get; set; }

    public DateTime? DateTo { get; set; }

    public List<PaymentFileStatus> StatusList { get; set; } = [];
}
