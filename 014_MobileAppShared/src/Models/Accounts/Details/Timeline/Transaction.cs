/*
 * Builds the rows of an account's timeline from three server shapes: booked transactions,
 * transfers still in progress or scheduled, and card expenses. Each shape has its own From
 * factory, and the display texts and the repeat option are derived from the stored fields on every
 * read. Each factory fills only the fields its source has, and the rest keep their defaults.
 * InProgress, IsScheduled and CanCancel stay false unless the in-progress factory or a real-time
 * card expense sets them. No factory sets the two grouping flags.
 */
using DrameLix.Util;
using QuaroNo.Interfaces;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;
using ZalriFen.Frontend.Shared.Modules.Transactions.Models;

namespace MobileApp.Shared.Models.Accounts.Details.Timeline;

/// <summary>
/// A row of an account's timeline: a booked transaction, or one still in progress or scheduled.
/// </summary>
public class Transaction : IListItem
{
    public string HashedId { get; set; }

    public string BankAccountNumber { get; set; }

    public decimal Amount { get; set; }

    public string Currency { get; set; }

    /// <summary>
    /// Asks for a plus sign through showPlus and passes a null Currency as an empty string. The
    /// text is recomputed whenever Amount or Currency changes.
    /// </summary>
    public string AmountDescription => UtilFormatting.FormatAmount(Amount, Currency ?? string.Empty, showPlus: true);

    public string Description { get; set; }

    /// <summary>
    /// The statement (communication) the payer gave.
    /// </summary>
    public string Statement { get; set; }

    public MessageModel Message { get; set; }

    /// <summary>
    /// In booked rows this is the display date and CurrencyDate is the transaction date.
    /// In-progress rows use the execution date for both. Card rows take the transaction date here
    /// and the processing date in CurrencyDate.
    /// </summary>
    public DateTime ExecutionDate { get; set; }

    public DateTime CurrencyDate { get; set; }

    public string ReferenceNumber { get; set; }

    public string FromAccountName { get; set; }

    public string FromAccountNumber { get; set; }

    public string FromDescription => UtilFormatting.FormatAccountNumber(FromAccountNumber);

    public string ToAccountName { get; set; }

    public string ToAccountNumber { get; set; }

    public string ToDescription => UtilFormatting.FormatAccountNumber(ToAccountNumber);

    public bool InProgress { get; set; }

    public bool IsScheduled { get; set; }

    public bool CanCancel { get; set; }

    /// <summary>
    /// The place of the row in its group (a day of the timeline): its corners and borders follow it.
    /// </summary>
    public bool IsFirstInGroup { get; set; }

    public bool IsLastInGroup { get; set; }

    /// <summary>
    /// A booked outgoing transfer to a known account can be made again.
    /// </summary>
    public bool CanRepeat => !InProgress && Amount < 0 && !string.IsNullOrEmpty(ToAccountNumber);

    public BeneficiaryVerificationModel BeneficiaryVerification { get; set; }

    /// <summary>
    /// The account number comes from the caller, not the model. Every booked subtype gets the debit
    /// account as FromAccountNumber, but no from-name, message or beneficiary check.
    /// </summary>
    public static Transaction From(TransactionBaseModel model, string bankAccountNumber)
    {
        var transaction = new Transaction
        {
            HashedId = model.HashedId,
            BankAccountNumber = bankAccountNumber,
            Amount = model.Amount,
            Currency = model.Currency,
            Description = model.Description,
            Statement = model.TransactionMessage,
            ExecutionDate = model.DateTransactionDisplay,
            CurrencyDate = model.DateTransaction,
            ReferenceNumber = model.ReferenceNumber,
            FromAccountNumber = model.DebitBankAccountNumber
        };

        // Only the standard and short-term subtypes carry a creditor. Any other subtype leaves
        // ToAccountNumber null, so its row can never be repeated.
        switch (model)
        {
            case TransactionStandardModel standard:
                transaction.ToAccountNumber = standard.CreditBankAccountNumber;
                transaction.ToAccountName = standard.CreditName;
                break;
            case TransactionShortTermModel shortTerm:
                transaction.ToAccountNumber = shortTerm.CreditBankAccountNumber;
                transaction.ToAccountName = shortTerm.CreditName;
                break;
        }

        return transaction;
    }

    /// <summary>
    /// Forces the amount negative whatever sign the server sends: 12.50 and -12.50 both become
    /// -12.50, so the row always reads as outgoing. InProgress is always true, so CanRepeat is
    /// always false for these rows. The debit account serves both as BankAccountNumber and as
    /// FromAccountNumber.
    /// </summary>
    public static Transaction From(TransactionInProgressModel model, bool isScheduled)
    {
        return new Transaction
        {
            HashedId = model.HashedID,
            BankAccountNumber = model.DebitBankAccountNumber,
            Amount = -Math.Abs(model.Amount),
            Currency = model.Currency,
            Description = model.Description,
            Statement = model.TransactionMessage,
            Message = model.Message,
            ExecutionDate = model.ExecutionDate,
            CurrencyDate = model.ExecutionDate,
            FromAccountNumber = model.DebitBankAccountNumber,
            FromAccountName = model.DebitName,
            ToAccountNumber = model.CreditBankAccountNumber,
            ToAccountName = model.CreditName,
            InProgress = true,
            IsScheduled = isScheduled,
            CanCancel = model.IsCancelable,
            BeneficiaryVerification = model.BeneficiaryVerificationInfo
        };
    }

    /// <summary>
    /// A credit card expense (authorisations not yet processed count as in progress).
    /// </summary>
    public static Transaction From(EwlCreditCardExpensesInfoModel model, string cardBankAccountNumber)
    {
        // The reconciliation amount is negated, so an expense sent as 30 shows as -30 and one sent
        // as -30 shows as +30. No HashedId, statement or from-account is set, and ToAccountNumber
        // stays null, so CanRepeat is false for every card row.
        return new Transaction
        {
            BankAccountNumber = cardBankAccountNumber,
            Amount = -model.AmountReconciliation,
            Currency = model.ReconciliationCurrencyIso,
            Description = model.Description,
            ExecutionDate = model.DateTransaction,
            CurrencyDate = model.DateProcessing,
            ToAccountName = model.BeneficiaryName,
            InProgress = model.IsRealTimeInfo
        };
    }
}
