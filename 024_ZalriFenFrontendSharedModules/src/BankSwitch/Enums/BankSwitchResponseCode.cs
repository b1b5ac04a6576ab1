namespace ZalriFen.Frontend.Shared.Modules.BankSwitch.Enums
{
    /// <summary>
    /// Outcome reported for a bank switch; new values go at the end so existing numbers keep their
    /// meaning.
    /// </summary>
    public enum BankSwitchResponseCode
    {
        /// <summary>
        /// Client did not receive a response from the server, successful or otherwise
        /// </summary>
        None,
        /// <summary>
        /// Switch accepted.
        /// </summary>
        Res1PayTransXok,
        Res3AccExisNok,
        Res4AccTypeNok,
        Res5AccInfoNok,
        Res6CusSignNok,
    }
}
