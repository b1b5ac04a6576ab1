/*
 * Provides continuous dictation on top of Android's SpeechRecognizer, which stops after each
 * utterance. Finished phrases accumulate in previousTextDecoded and the phrase in progress is
 * tracked in currentText. Each non-blank partial or final result raises SpeechTextReceived with
 * the accumulated text. While speechActive is true, OnResults and a NoMatch error restart
 * listening, and StopSpeechRecognition clears that flag. The static SpeechFinished sends the
 * terminating event through the last constructed instance.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Speech;
using Android.Views.InputMethods;
using Java.Util;
using MobileApp.Logic;
using MobileApp.PlatformsHooks;
using MobileApp.PlatformsHooks.Events;
using MobileApp.Translations;

namespace MobileApp.Platforms.Android.Hooks;

public class SpeechTextHook : Java.Lang.Object, ISpeechTextHook, IRecognitionListener
{
    private static SpeechTextHook instance;

    private SpeechRecognizer speechRecognizer;

    private bool speechActive;

    /// <summary>
    /// Built on the first start only, so a language change in settings after that does not reach
    /// the recognizer.
    /// </summary>
    private Intent speechIntent;

    private string previousTextDecoded = string.Empty;
    private string currentText = string.Empty;

    public event EventHandler<SpeechTextEventArgs> SpeechTextReceived;

    public SpeechTextHook()
    {
        instance = this;
    }

    public static void SpeechFinished(string text)
    {
        instance?.SendSpeechText(text, null, true);
    }

    public void StartSpeechRecognition()
    {
        if (this.speechIntent == null)
        {
            this.speechIntent = new Intent(RecognizerIntent.ActionRecognizeSpeech);
            this.speechIntent.PutExtra(RecognizerIntent.ExtraLanguageModel, RecognizerIntent.LanguageModelFreeForm);

            if (Settings.CurrentLanguage == Common.Enums.Language.German)
            {
                this.speechIntent.PutExtra(RecognizerIntent.ExtraLanguage, Locale.German);
            }
            else if (Settings.CurrentLanguage == Common.Enums.Language.English)
            {
                this.speechIntent.PutExtra(RecognizerIntent.ExtraLanguage, Locale.English);
            }
            else if (Settings.CurrentLanguage == Common.Enums.Language.Italian)
            {
                this.speechIntent.PutExtra(RecognizerIntent.ExtraLanguage, Locale.Italian);
            }
            else if (Settings.CurrentLanguage == Common.Enums.Language.Portuguese)
            {
                this.speechIntent.PutExtra(RecognizerIntent.ExtraLanguage, "pt-PT");
            }
            else
            {
                // Any language other than the four listed uses French.
                this.speechIntent.PutExtra(RecognizerIntent.ExtraLanguage, Locale.French);
            }

            this.speechIntent.PutExtra(RecognizerIntent.ExtraPrompt, GlobalResources.SpeechRecognitionListening);
            // Partial results drive OnPartialResults, which shows the phrase while it is being
            // spoken.
            this.speechIntent.PutExtra(RecognizerIntent.ExtraPartialResults, true);
        }

        if (this.speechRecognizer == null)
        {
            this.speechRecognizer = SpeechRecognizer.CreateSpeechRecognizer(MainActivity.Instance);
            this.speechRecognizer.SetRecognitionListener(this);
        }
        // Both texts are reset on every start, so a new session carries over no phrases.
        this.speechRecognizer.StartListening(this.speechIntent);
        this.previousTextDecoded = string.Empty;
        this.currentText = string.Empty;
        this.speechActive = true;
    }

    public void StopSpeechRecognition()
    {
        this.speechRecognizer?.StopListening();
        // Clearing the flag stops OnResults and OnError from restarting listening.
        this.speechActive = false;
    }

    private void SendSpeechText(string text, string placeholderText, bool isTerminated)
    {
        this.SpeechTextReceived?.Invoke(this, new SpeechTextEventArgs(text, placeholderText, isTerminated));
    }

    public void OnBeginningOfSpeech()
    {
    }

    public void OnBufferReceived(byte[] buffer)
    {
    }

    public void OnEndOfSpeech()
    {
    }

    public void OnError(SpeechRecognizerError error)
    {
        if (error == SpeechRecognizerError.NoMatch)
        {
            // A NoMatch after partial text keeps that partial text as finished, so words already
            // shown are not lost on restart. Other error codes neither restart listening nor raise
            // an event.
            if (!string.IsNullOrEmpty(this.currentText))
            {
                this.previousTextDecoded = this.currentText;
            }
            this.currentText = string.Empty;

            if (this.speechActive)
            {
                this.speechRecognizer.StartListening(this.speechIntent);
            }
        }
    }

    public void OnEvent(int eventType, Bundle @params)
    {
    }

    public void OnPartialResults(Bundle partialResults)
    {
        IList<string> matches = partialResults.GetStringArrayList(SpeechRecognizer.ResultsRecognition);
        if (matches != null && matches.Count != 0)
        {
            string text = matches[0];
            if (!string.IsNullOrWhiteSpace(text))
            {
                if (!string.IsNullOrEmpty(this.previousTextDecoded))
                {
                    // Example: previous "turn on" with partial "the li" gives "turn on the li",
                    // which is both stored and sent as not terminated.
                    text = " " + text;
                }
                this.currentText = this.previousTextDecoded + text;
                this.SendSpeechText(this.previousTextDecoded + text, null, false);
            }
        }
    }

    public void OnReadyForSpeech(Bundle @params)
    {
    }

    public void OnResults(Bundle results)
    {
        IList<string> matches = results.GetStringArrayList(SpeechRecognizer.ResultsRecognition);
        if (matches != null && matches.Count != 0)
        {
            string text = matches[0];
            if (!string.IsNullOrWhiteSpace(text))
            {
                if (!string.IsNullOrEmpty(this.previousTextDecoded))
                {
                    // Example: previous "turn on" with result "the light" becomes "turn on the
                    // light". The event is not marked terminated, since only SpeechFinished does
                    // that.
                    this.previousTextDecoded += " ";
                }
                this.previousTextDecoded += text;

                this.SendSpeechText(this.previousTextDecoded, null, false);
            }
        }

        // Cleared so that a later NoMatch does not append this phrase a second time.
        this.currentText = string.Empty;

        if (this.speechActive)
        {
            this.speechRecognizer.StartListening(this.speechIntent);
        }
    }

    public void OnRmsChanged(float rmsdB)
    {

    }
}
