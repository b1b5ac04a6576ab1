namespace ZalriFen.Frontend.Shared.Modules.BankSwitch.Enums
{
    /// <summary>
    /// Progress of a bank switch; values are exchanged as numbers, so order must stay.
    /// </summary>
    public enum BankSwitchStatus
    {   // For backwards compatibility we work with ints instead of strings
        /// <summary>
        /// Switch submitted.
        /// </summary>
        Submitted,
        InProgress,
        Failed,
        Success
    }
}
