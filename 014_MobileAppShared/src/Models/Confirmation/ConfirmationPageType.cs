namespace MobileApp.Shared.Models.Confirmation
{
    /// <summary>
    /// Defines the different types of pages using the scaffolded confirmation pages.
    /// </summary>
    public enum ConfirmationPageType
    {
        /// <summary>
        /// Default covers every confirmation without its own layout.
        /// </summary>
        Default,
        Payconiq,
        PSD2Account,
        PSD2Payment
    }
}
