/*
 * Access rights on a bank account, each pinned to an explicit number from 0 to 21, so reordering
 * members keeps their values. A new right needs the next free number, because C# allows a reused
 * number and two names would then share one value.
 */
namespace ZalriFen.Frontend.Shared.Modules.BankAccount.Enums
{
    public enum BankAccountAccessRight
    {
        BankAccountOverview = 0,
        Transactions = 1,
        TransactionsInProgress = 2,
        InvestmentsOverviewSelvezoOld = 3,
        TransferDebit = 4,
        TransferCredit = 5,
        TransferRecurringOverview = 6,
        TransferDebitRecurring = 7,
        TransferCreditRecurring = 8,
        DirectDebit = 9,
        CardsOverview = 10,
        Statements = 11,
        TransferDebitSets = 12,
        BankAccountDetails = 13,
        ConsentsOverview = 14,
        TransferDebitQr = 15,
        InvestmentsOverviewObjectway = 16,
        ShareBankAccountDetails = 17,
        RequestNewCard = 18,
        BankSwitchToPermitted = 19,
        RequestNewCreditCard = 20,
        RequestNewCoda = 21

    }
}
