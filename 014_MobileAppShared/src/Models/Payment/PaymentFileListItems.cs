/*
 * Presents payment files and their subsets as selectable list rows, unselected by default, and
 * holds the filter for the file search. The file row derives its status, count, date and total
 * texts from its item. The subset row reuses the file row's count and total helpers, so both rows
 * word these texts alike. PaymentFile ties a subset to the file it belongs to.
 */
using DrameLix.Util;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Utils;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Enums;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models;

namespace MobileApp.Shared.Models.Payment;

public class PaymentFileModelListItem(PaymentFileModel item, bool isSelected = false) : SelectableListItem<PaymentFileModel>(item, isSelected)
{
    /// <summary>
    /// The resource key is built from the lower-cased status name: a status ImportError looks up
    /// paymentfiles_paymentfiles_status_importerror. A status with no such resource yields null.
    /// </summary>
    public string StatusDescription => AppResources.ResourceManager.GetString("paymentfiles_paymentfiles_status_" + Item.Status.ToString().ToLowerInvariant(), AppResources.Culture);

    /// <summary>
    /// Direct-debit files use the direct-debit wording, and every other type is counted as
    /// transfers. The count is cast to int before formatting.
    /// </summary>
    public string TransactionsDescription => TransactionCount(Item.Type, Item.CountTransactions);

    public string DateDescription => UtilFormatting.FormatDate(Item.DateCreation, UtilFormatting.DateTimeFormat.DdMMyyyy);

    public bool HasError => Item.Status is PaymentFileStatus.ImportError or PaymentFileStatus.ProcessingError;

    /// <summary>
    /// When the per-currency sums are null or empty, the whole sum is shown as a single EUR amount.
    /// Otherwise each currency's total appears, joined with " + ": two currencies give two parts
    /// with one plus between them.
    /// </summary>
    public string TotalDescription => Total(Item.SumTransactionsByCurrency, Item.SumTransactions);

    /// <summary>
    /// "1 transfer", "3 direct debits".
    /// </summary>
    internal static string TransactionCount(PaymentFileType type, long count) => type == PaymentFileType.DirectDebits
        ? DescriptionUtils.CountDescription((int)count, AppResources.paymentfiles_direct_debits_list_count_single, AppResources.paymentfiles_direct_debits_list_count)
        : DescriptionUtils.CountDescription((int)count, AppResources.paymentfiles_paymentfile_sign_transfer, AppResources.paymentfiles_paymentfile_sign_transfers);

    /// <summary>
    /// The amounts per currency; without that split the sum in euro.
    /// </summary>
    internal static string Total(Dictionary<string, decimal> byCurrency, decimal sum) =>
        string.Join(" + ", DescriptionUtils.CurrencyTotals(byCurrency is { Count: > 0 } ? byCurrency : [new KeyValuePair<string, decimal>("EUR", sum)]));
}

/// <summary>
/// A subset (one debit account and execution date) of a payment file, with the file it belongs to.
/// </summary>
public class PaymentFileSubsetModelListItem(PaymentFileSubsetModel item, bool isSelected = false) : SelectableListItem<PaymentFileSubsetModel>(item, isSelected)
{
    /// <summary>
    /// Init-only, so it can be set only in the initializer that builds the row. Nothing in the
    /// subset's own fields fills it.
    /// </summary>
    public PaymentFileModel PaymentFile { get; init; }

    public string Name => Item.Name;

    /// <summary>
    /// The new keyword hides the base class's Description. Code that reads the row through its base
    /// type gets the base value, not the subset's description.
    /// </summary>
    public new string Description => Item.Description;

    public string TransactionsDescription => PaymentFileModelListItem.TransactionCount(Item.Type, Item.CountTransactions);

    public string AccountDescription => MobileApp.Shared.ViewModels.Transfer.TransferTexts.Iban(Item.DebitIban);

    public string TotalDescription => PaymentFileModelListItem.Total(Item.SumTransactionsByCurrency, Item.SumTransactions);

    public DateTime ExecutionDate => Item.ExecutionDate;

    public PaymentFilePriority Priority => Item.Priority;

    public PaymentFileProcessingType ProcessingType => Item.ProcessingType;

    public PaymentFilePurpose Purpose => Item.Purpose;

    public PaymentFileCostType? Cost => Item.Cost;
}

/// <summary>
/// What the payment file search asks for: part of a name, a creation period and statuses.
/// </summary>
public class PaymentFilesFilterModel
{
    public string Name { get; set; }

    public DateTime? DateFrom { get; set; }

    public DateTime? DateTo { get; set; }

    /// <summary>
    /// Starts as an empty list rather than null, so callers can add statuses without a null check.
    /// </summary>
    public List<PaymentFileStatus> StatusList { get; set; } = [];
}
