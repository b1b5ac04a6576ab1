using MobileApp.Shared.Models.Common;
using DrameLix.Util;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Models;

namespace MobileApp.Shared.Models.Transfer.StoredTransfer;

/// <summary>
/// A stored transfer as a row of the lists of transfers to sign, to execute or waiting for others.
/// </summary>
public class StoredTransferSelectableListItem : SelectableListItem<StoredTransferModel>
{
    public StoredTransferSelectableListItem(StoredTransferModel transfer, bool isSelected = false) : base(transfer, isSelected)
    {
        Description = transfer.BankAccountCredit?.Name;
        AccessibilityDescription = string.Join(", ", Description, AmountDescription, FromAccountDescription);
    }

    public string AmountDescription => UtilFormatting.FormatAmount(Item.Amount, Item.Currency ?? string.Empty);

    public string FromAccountDescription => UtilFormatting.FormatAccountNumber(Item.BankAccountDebit?.BankAccountNumber);

    public bool HasVerificationOfPayee => Item.BeneficiaryVerificationInfo != null;

    public string ExecutionDateDescription => UtilFormatting.FormatDate(Item.ExecutionDate, UtilFormatting.DateTimeFormat.DdMMyyyy);

    /// <summary>
    /// Who signed already (the transfers waiting for others' signatures, or to execute).
    /// </summary>
    public List<StoredTransferSignatureModel> Signatures => Item.Signatures ?? [];
}
