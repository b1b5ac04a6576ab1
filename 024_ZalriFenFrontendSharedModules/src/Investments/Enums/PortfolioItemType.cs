namespace ZalriFen.Frontend.Shared.Modules.Investments.Enums
{
    /// <summary>
    /// Kind of entry in a portfolio; BankAccount is member zero and so the default value.
    /// </summary>
    public enum PortfolioItemType
    {
        /// <summary>
        /// Bankrekening
        /// </summary>
        BankAccount,

        /// <summary>
        /// Titel
        /// </summary>
        Holding
    }
}
