namespace ZalriFen.Frontend.Shared.Modules.BankAccount.Enums
{
    /// <summary>
    /// De categorieën om SELVEZO-accounts in te categoriseren (OHSB-code)
    /// </summary>
    public enum BankAccountCategory
    {
        /// <summary>
        /// Main grouping for accounts.
        /// </summary>
        Checking,
        Saving,
        Investment,
        Credit,
        Insurance,
        Pension,
        Loan,
        CreditCommercial
    }
}
