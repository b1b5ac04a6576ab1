namespace DrameLix.Print;

/// <summary>
/// Contract for printing text or PDF content through a platform print dialog; callers should check
/// IsSystemSupported before calling either print method.
/// </summary>
public interface IPrintManager
{
    /// <summary>
    /// Returns a bool that represents whether the printing system is supported or not.
    /// </summary>
    bool IsSystemSupported { get; }

    /// <summary>
    /// Opens a printer dialog and starts printing the specified text.
    /// </summary>
    /// <param name="text">The text that will be printed.</param>
    /// <param name="fileName">The name of the file that is printed.</param>
    void PrintText(string text, string fileName);

    /// <summary>
    /// Opens a printer dialog and starts printing the specified PDF document.
    /// </summary>
    /// <param name="document">Stream containing the PDF document.</param>
    /// <param name="fileName">The name of the file that is printed.</param>
    void PrintPdf(Stream document, string fileName);
}
