namespace MobileApp.Shared.Models.Common
{
    /// <summary>
    /// Defines the different types of pages using the scaffolded transfer pages.
    /// </summary>
    public enum ViewModelType
    {
        /// <summary>
        /// Tells the shared transfer pages which use case they serve. It also covers beneficiary
        /// editing and account detail views.
        /// </summary>
        Transfer,                   // The user is making a transfer.
        RecurringTransfer,          // The user is making a recurring transfer.
        EditBeneficiary,            // The user is editing a beneficiary.
        AccountDetail,              // The user is viewing details of an account.
        InvestmentAccountDetail,    // The user is viewing details of an investment account.
    }
}
