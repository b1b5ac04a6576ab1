namespace MobileApp.Common.Enums
{
    /// <summary>
    /// Data object for language
    /// </summary>
    public enum Language
    {
        /// <summary>
        /// None is 0, and the real languages start at 1.
        /// </summary>
        None = 0,
        /// <summary>
        /// Not chosen yet (same as None)
        /// </summary>
        Unknown = None,
        French = 1,
        German = 2,
        Italian = 3,
        English = 4,
        Portuguese = 5
    }
}
