namespace ZalriFen.Frontend.Shared.Modules.BankAccount.Enums
{
    /// <summary>
    /// Besluit vervallen? overzicht op basis van bankrekeningen in plaats van het individuele contract type.
    /// </summary>
    public enum BankAccountInfoType
    {
        /// <summary>
        /// Kind of account information requested; values carry meaning by position, so new entries
        /// go at the end.
        /// </summary>
        AllAccountsOpen,
        AllAccountsClosed,
        TransactionsOpenAccounts,
        TransactionsClosedAccounts,
        TransactionsPostponed,
        TransferDebet,
        TransferCredit,
        OngoingTransfers,
        TransferOngoingDebet,
        TransferOngoingCredit,
        DirectDebits,
        Statements,
        Coda,
        TransactionsInvestments,
        LinkedCards,
        TransferDebetSets,
        AccountDetail
    }
}
