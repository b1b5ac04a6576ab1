/*
 * Platform speech-to-text hook: recognition is started and stopped by calls, and recognised text
 * arrives through an event.
 */
using System;
using MobileApp.PlatformsHooks.Events;

namespace MobileApp.PlatformsHooks
{
    /// <summary>
    /// Speech to text event
    /// </summary>
    public interface ISpeechTextHook
    {
        /// <summary>
        /// Both calls return nothing, so text is delivered only through this event.
        /// </summary>
        event EventHandler<SpeechTextEventArgs> SpeechTextReceived;
        void StartSpeechRecognition();
        void StopSpeechRecognition();
    }
}
