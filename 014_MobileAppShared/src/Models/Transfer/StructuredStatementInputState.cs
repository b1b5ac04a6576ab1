namespace MobileApp.Shared.Models.Transfer
{
    /// <summary>
    /// Defines the different types of validation states that the structured communication input can be in.
    /// </summary>
    public enum StructuredStatementInputState
    {
        /// <summary>
        /// Validation state shown on the structured communication input.
        /// </summary>
        Normal, Error, Success
    }
}
