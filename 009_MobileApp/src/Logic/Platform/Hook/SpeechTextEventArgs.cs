/*
 * Event data for a speech-to-text update, carrying the recognized text, a placeholder text and an
 * IsTerminated flag. All three are fixed at construction.
 */
using System;

namespace MobileApp.Logic.Platform.Hook
{
    public class SpeechTextEventArgs : EventArgs
    {
        public SpeechTextEventArgs(string text, string placeholderText, bool isTerminated)
        {
            Text = text;
            PlaceholderText = placeholderText;
            IsTerminated = isTerminated;
        }

        public string Text { get; private set; }

        public string PlaceholderText { get; private set; }

        public bool IsTerminated { get; private set; }
    }
}
