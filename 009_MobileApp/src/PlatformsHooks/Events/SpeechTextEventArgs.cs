namespace MobileApp.PlatformsHooks.Events;

/// <summary>
/// Used currently for speech to text
/// </summary>
public class SpeechTextEventArgs : EventArgs
{
    /// <summary>
    /// Initializes a new instance of the <see cref="SpeechTextEventArgs"/> class.
    /// </summary>
    public SpeechTextEventArgs(string text, string placeholderText, bool isTerminated)
    {
        // The values are stored exactly as given. Any fallback of the placeholder to the text
        // happens where this is created.
        this.Text = text;
        this.PlaceholderText = placeholderText;
        this.IsTerminated = isTerminated;
    }

    /// <summary>
    /// Gets the text.
    /// </summary>
    public string Text { get; private set; }

    /// <summary>
    /// Gets the placeholdertext (if is not set, it's the same as the text).
    /// </summary>
    public string PlaceholderText { get; private set; }

    /// <summary>
    /// Gets a value indicating whether the speech input is terminated.
    /// </summary>
    public bool IsTerminated { get; private set; }
}
