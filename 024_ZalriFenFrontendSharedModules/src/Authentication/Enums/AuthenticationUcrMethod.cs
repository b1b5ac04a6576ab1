namespace ZalriFen.Frontend.Shared.Modules.Authentication.Enums
{
    /// <summary>
    /// The method of UCR the client must use
    /// </summary>
    public enum AuthenticationUcrMethod
    {
        /// <summary>
        /// The client must display a set of challenges for the users to select
        /// </summary>
        M1,

        /// <summary>
        /// The client must allow the user to enter a challenge
        /// </summary>
        M2
    }
}
