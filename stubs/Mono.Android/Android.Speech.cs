// Stand-in for Mono.Android's Android.Speech and Android.Bluetooth: a speech recognizer that hands its listener what
// the device hears (a device has no microphone here: Hear gives the words, as a user would say them) and Bluetooth
// with one adapter, off until enabled.
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.Speech
{
    public enum SpeechRecognizerError
    {
        NetworkTimeout = 1,
        Network = 2,
        Audio = 3,
        Server = 4,
        Client = 5,
        SpeechTimeout = 6,
        NoMatch = 7,
        RecognizerBusy = 8,
        InsufficientPermissions = 9,
    }

    public interface IRecognitionListener : IJavaObject
    {
        void OnBeginningOfSpeech();
        void OnBufferReceived(byte[] buffer);
        void OnEndOfSpeech();
        void OnError([GeneratedEnum] SpeechRecognizerError error);
        void OnEvent(int eventType, Bundle @params);
        void OnPartialResults(Bundle partialResults);
        void OnReadyForSpeech(Bundle @params);
        void OnResults(Bundle results);
        void OnRmsChanged(float rmsdB);
    }

    public static class RecognizerIntent
    {
        public const string ActionRecognizeSpeech = "android.speech.action.RECOGNIZE_SPEECH";
        public const string ExtraLanguageModel = "android.speech.extra.LANGUAGE_MODEL";
        public const string LanguageModelFreeForm = "free_form";
        public const string ExtraLanguage = "android.speech.extra.LANGUAGE";
        public const string ExtraPrompt = "android.speech.extra.PROMPT";
        public const string ExtraPartialResults = "android.speech.extra.PARTIAL_RESULTS";
    }

    public class SpeechRecognizer : Java.Lang.Object
    {
        public const string ResultsRecognition = "results_recognition";

        static SpeechRecognizer listening;
        IRecognitionListener listener;

        public static SpeechRecognizer CreateSpeechRecognizer(Context context) => new SpeechRecognizer();

        public void SetRecognitionListener(IRecognitionListener listener) => this.listener = listener;

        public void StartListening(Intent recognizerIntent)
        {
            listening = this;
            listener?.OnReadyForSpeech(new Bundle());
        }

        public void StopListening()
        {
            // The listener never gets results after this, whereas a real recognizer still
            // recognizes the speech heard so far.
            if (listening == this) listening = null;
        }

        /// <summary>The device hears the words: the listening recognizer's listener gets them as its results.</summary>
        public static void Hear(string words)
        {
            var recognizer = listening;
            if (recognizer?.listener == null) return;
            listening = null;
            recognizer.listener.OnBeginningOfSpeech();
            recognizer.listener.OnEndOfSpeech();
            var results = new Bundle();
            results.PutStringArrayList(ResultsRecognition, new List<string> { words });
            recognizer.listener.OnResults(results);
        }
    }
}

namespace Android.Bluetooth
{
    public class BluetoothManager : Java.Lang.Object
    {
        public BluetoothAdapter Adapter => BluetoothAdapter.DefaultAdapter;
    }

    public sealed class BluetoothAdapter : Java.Lang.Object
    {
        public static BluetoothAdapter DefaultAdapter { get; } = new BluetoothAdapter();

        public bool IsEnabled { get; private set; }

        /// <summary>
        /// Turns the adapter on at once; on a device, Enable only starts the switch, which finishes
        /// later.
        /// </summary>
        public bool Enable() { IsEnabled = true; return true; }

        public bool Disable() { IsEnabled = false; return true; }
    }
}
