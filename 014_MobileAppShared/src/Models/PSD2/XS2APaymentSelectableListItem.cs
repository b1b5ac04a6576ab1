/*
 * Wraps a third-party payment request as a row the user can tick, ticked unless the caller says
 * otherwise. The row formats the creditor, amount, execution date and debtor account for display.
 */
using MobileApp.Shared.Models.Common;
using DrameLix.Util;
using ZalriFen.Frontend.Shared.Modules.XS2A.Models;

namespace MobileApp.Shared.Models.PSD2;

/// <summary>
/// A payment a third party asks the user to approve, as a row to tick.
/// </summary>
public class XS2APaymentSelectableListItem : SelectableListItem<XS2APaymentModel>
{
    public XS2APaymentSelectableListItem(XS2APaymentModel payment, bool isSelected = true) : base(payment, isSelected)
    {
        Description = payment.CreditorName;
        // The accessibility text joins creditor, amount and date with commas and is built only
        // once, here. The amount and date properties are recomputed on every read.
        AccessibilityDescription = string.Join(", ", payment.CreditorName, AmountDescription, ExecutionDateDescription);
    }

    public string AmountDescription => UtilFormatting.FormatAmount(Item.InstructedAmount, Item.InstructedCurrency ?? string.Empty);

    public string ExecutionDateDescription => UtilFormatting.FormatDate(Item.ExecutionDate, UtilFormatting.DateTimeFormat.DdMMyyyy);

    public string FromAccountDescription => UtilFormatting.FormatAccountNumber(Item.DebtorBankAccountNumber);
}
