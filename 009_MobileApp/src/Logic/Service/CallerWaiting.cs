using MobileApp.Common.Enums;

namespace MobileApp.Logic.Service
{
    /// <summary>
    /// Classe contenant les info sur un appel qui est en attente d'être executé
    /// </summary>
    public class CallerWaiting
    {
        /// <summary>
        /// Static increase Id
        /// </summary>
        static int currentId;

        /// <summary>
        /// Increase id
        /// </summary>
        /// <returns>The increase.</returns>
        public long Id { get; private set; }
        /// <summary>
        /// Gets or sets the app that is called
        /// </summary>
        public CallKind CallKind { get; set; }
        /// <summary>
        /// Gets or sets le LangId
        /// </summary>
        public Language Language { get; set; }
        /// <summary>
        /// Gets or sets the params
        /// </summary>
        public object[] Parameters { get; set; }
        /// <summary>
        /// Gets or sets a value indicating if the call is a download
        /// </summary>
        public bool Download { get; set; }
        /// <summary>
        /// Gets or sets a value indicating this call should never be retry
        /// </summary>
        public bool NoRetry { get; set; }
        /// <summary>
        /// Network error is already displayed
        /// </summary>
        public bool NetworkErrorDisplayed { get; set; }

        /// <summary>
        /// Volatile so a cancel set on one thread is seen by the background task that runs the
        /// call.
        /// </summary>
        volatile bool cancelled;
        public bool Cancelled { get { return cancelled; } set { cancelled = value; } }

        /// <summary>
        /// Timeout for call or -1 if delault
        /// </summary>
        public int CallTimeout { get; set; } = -1;

        /// <summary>
        /// When the first attempt of the call started (set by ApiCaller; retries keep it).
        /// </summary>
        public System.DateTime? FirstRequestStartTime { get; set; }

        /// <summary>
        /// A call without parameters posted to the server (GetApp, GetDemoApp)
        /// </summary>
        public CallerWaiting(CallKind callKind, Language language)
            : this(callKind, language, false)
        {
        }

        public CallerWaiting(
            CallKind callKind, 
            Language language, 
            bool download, 
            params object[] parameters)
        {
            // Ids start at 1 and grow by one per instance; the increment is not atomic, so calls
            // created on several threads at once can get the same id.
            Id = ++currentId;
            CallKind = callKind;
            Language = language;
            // With no extra arguments, params yields an empty array, not null.
            Parameters = parameters;
            Download = download;
        }
    }
}
