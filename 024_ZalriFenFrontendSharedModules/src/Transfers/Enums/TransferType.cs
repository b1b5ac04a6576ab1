namespace ZalriFen.Frontend.Shared.Modules.Transfers.Enums
{
    /// <summary>
    /// The numeric values differ from TransactionTransferType, so do not convert between the two by
    /// casting.
    /// </summary>
    public enum TransferType
    {
        None,
        International,
        Sepa,
        Belgian,
        EuropeanRegulated, // Sepa zone that adheres to EU rules and regulations
        EuropeanUnregulated // Sepa zone that does not adhere to EU rules and regulations
    }
}
