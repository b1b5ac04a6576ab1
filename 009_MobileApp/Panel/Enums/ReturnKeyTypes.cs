namespace MobileApp.Enums
{
    /// <summary>
    /// The keyboard's return key of a CustomEditor.
    /// </summary>
    public enum ReturnKeyTypes
    {
        Default,
        Done
    }
}
