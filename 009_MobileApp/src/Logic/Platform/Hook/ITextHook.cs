namespace MobileApp.Logic.Platform.Hook
{
	/// <summary>
	/// Hook for text informations
	/// </summary>
    public interface ITextHook
    {
		/// <summary>
		/// Gets the text width.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <param name="font">The font.</param>
		/// <param name="fontSize">Size of the font.</param>
		/// <returns>A width</returns>
		double TextWidth(string text, string font, int fontSize);
    }
}
