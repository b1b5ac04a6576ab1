namespace MobileApp.PlatformsHooks.Events;

/// <summary>
/// Used currently for push notification messages
/// </summary>
public class MessageEventArgs : EventArgs
{
    /// <summary>
    /// Initializes a new instance of the <see cref="MessageEventArgs"/> class.
    /// </summary>
    public MessageEventArgs(string message, string newsId, string options)
    {
        // NewsId and Options are stored as raw strings and are not parsed here.
        this.Message = message;
        this.NewsId = newsId;
        this.Options = options;
    }

    /// <summary>
    /// Gets the message.
    /// </summary>
    public string Message { get; private set; }

    /// <summary>
    /// Gets NewsId.
    /// </summary>
    public string NewsId { get; private set; }

    /// <summary>
    /// Gets Options.
    /// </summary>
    public string Options { get; private set; }
}
