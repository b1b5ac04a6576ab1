namespace MobileApp.Shared.Managers
{
    /// <summary>
    /// Defines the contract for the statement manager.
    /// This interface provides a standardized way to manage the transfer statement across multiple pages and components.
    /// </summary>
    public interface IStatementManager : IManager
    {
        #region Properties

        /// <summary>
        /// Gets or sets the statement.
        /// This is used to hold the content that is to be displayed on the transfer statement component.
        /// </summary>
        public string Statement { get; set; }

        /// <summary>
        /// Gets an indication of whether the transfer statement is structured or not.
        /// </summary>
        public bool IsStructuredStatement { get; }

        /// <summary>
        /// Whether the statement may be sent: empty, structured, or free text of allowed characters and length.
        /// </summary>
        public bool IsStatementValid();

        #endregion
    }
}
