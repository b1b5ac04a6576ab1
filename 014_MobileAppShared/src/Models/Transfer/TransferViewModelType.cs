namespace MobileApp.Shared.Models.Transfer
{
    /// <summary>
    /// Defines the different use cases in which the scaffolded shared transfer pages are used.
    /// </summary>
    public enum TransferViewModelType
    {
        /// <summary>
        /// Use cases of the shared transfer pages.
        /// </summary>
        Transfer, RecurringTransfer
    }
}
