namespace MobileApp.PlatformsHooks
{
    /// <summary>
    /// natives operations for measuring text
    /// </summary>
    public interface ITextHook
    {
        /// <summary>
        /// Width of text rendered in the given font and size, for layout before drawing.
        /// </summary>
        double TextWidth(string text, string font, int fontSize);
    }
}
