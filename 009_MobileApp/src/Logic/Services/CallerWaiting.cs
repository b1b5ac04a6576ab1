namespace MobileApp.Logic.Services;

using System;
using MobileApp.Common.Enums;

/// <summary>
/// Class that holds the information about the call.
/// </summary>
public class CallerWaiting
{
    /// <summary>
    /// Shared across all calls; incremented without locking, so ids are for debug logs and may
    /// repeat under concurrent construction.
    /// </summary>
    private static int currentId;

    /// <summary>
    /// Volatile because it can be set from the UI while a call runs on a worker thread.
    /// </summary>
    private volatile bool cancelled;

    /// <summary>
    /// Initializes a new instance of the <see cref="CallerWaiting"/> class.
    /// </summary>
    /// <param name="callKind"> call enum </param>
    /// <param name="language">The language to use.</param>
    /// <param name="download">Whether we wait for the download or just track the sending.</param>
    /// <param name="parameters">The optional parameters.</param>
    public CallerWaiting(CallKind callKind, Language language, bool download, params object[] parameters)
    {
        // The id is taken from an int counter and widened to long; ids start at 1.
        this.Id = ++currentId;
        this.CallKind = callKind;
        this.Language = language;
        // For media downloads, index 1 is the target folder and index 2 the final file name, as
        // DownloadParser reads them.
        this.Parameters = parameters;
        this.Download = download;
    }

    /// <summary>
    /// Gets the id of the call (debug flag).
    /// </summary>
    /// <value>
    /// The id.
    /// </value>
    public long Id { get; private set; }

    /// <summary>
    /// Gets or sets the kind of the call.
    /// </summary>
    /// <value>
    /// The kind.
    /// </value>
    public CallKind CallKind { get; set; }

    /// <summary>
    /// Gets or sets the language.
    /// </summary>
    /// <value>
    /// The language.
    /// </value>
    public Language Language { get; set; }

    /// <summary>
    /// Gets or sets the URL parameters of the call.
    /// </summary>
    /// <value>
    /// The parameters.
    /// </value>
    public object[]? Parameters { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the call is to download information or upload information to tne remote host.
    /// </summary>
    /// <value>
    /// <c>true</c> if download; otherwise, <c>false</c>.
    /// </value>
    public bool Download { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether to wait for possible network errors (only valid for Send.... calls).
    /// </summary>
    /// <value>
    ///   <c>true</c> if the waiting and retry mechanism is not to be used; otherwise, <c>false</c>.
    /// </value>
    public bool NoRetry { get; set; }

    /// <summary>
    /// Gets or sets the raised exception.
    /// </summary>
    /// <value>
    /// The raised exception.
    /// </value>
    public Exception? RaisedException { get; set; }

    /// <summary>
    /// Gets or sets the number of times this particular retry has been repeted.
    /// </summary>
    /// <value>
    /// The retries count.
    /// </value>
    public int RetriesCount { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether to display a message about a network error.
    /// </summary>
    /// <value>
    ///   <c>true</c> if displayed; otherwise, <c>false</c>.
    /// </value>
    public bool NetworkErrorDisplayed { get; set; }

    /// <summary>
    /// Gets or sets the timestamp of the first effective request start time.
    /// </summary>
    public DateTime? FirstRequestStartTime { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="CallerWaiting"/> is cancelled.
    /// </summary>
    /// <value>
    /// <c>true</c> if cancelled; otherwise, <c>false</c>.
    /// </value>
    public bool Cancelled
    {
        // Routed through the volatile field so reads from other threads see the latest value.
        get => this.cancelled;
        set => this.cancelled = value;
    }

    /// <summary>
    /// Gets or sets the API call timeout.
    /// </summary>
    public int CallTimeout { get; set; } = -1;
}
