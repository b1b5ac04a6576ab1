namespace MobileApp.Enums
{
    /// <summary>
    /// A request's state; the values are the server's state ids.
    /// </summary>
    public enum States
    {
        Unknown = -1,
        New = 0,
        Progress = 1,
        Finish = 2
    }
}
