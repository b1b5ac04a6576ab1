namespace MobileApp.Logic.Platform.Hook
{
    using System;

    /// <summary>
    /// Agreement with the borrowed service for speech text recognition
    /// </summary>
    public interface ISpeechTextHook
    {
        /// <summary>
        /// Occurs when speech was recognized.
        /// </summary>
        /// <value>
        /// The speech text received.
        /// </value>
        event EventHandler<SpeechTextEventArgs> SpeechTextReceived;

        /// <summary>
		/// Starts the speech recognition using platform-specific implementation.
		/// If <see cref="Logic.Components.Hook.ISpeechToTextListener"/> is set, a notify will be throw when event occurs
		/// <see cref="SpeechTextReceived"/> is called when speechs comings in.
		/// </summary>
		void StartSpeechRecognition();

        /// <summary>
		/// Stops the speech reconition using plateform-specific implementation.
		/// </summary>
		void StopSpeechRecognition();
	}
}
