// Stand-in for Mono.Android's Android.Text namespace: input types, text watchers, filters and the
// text utilities the heads call.
using System;
using Android.Runtime;

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        Null = 0, ClassText = 1, ClassNumber = 2, ClassPhone = 3, ClassDatetime = 4,
        NumberFlagSigned = 4096, NumberFlagDecimal = 8192, NumberVariationPassword = 16,
        TextVariationEmailAddress = 32, TextVariationPassword = 128, TextVariationVisiblePassword = 144,
        TextVariationUri = 16, TextVariationPersonName = 96, TextVariationNormal = 0,
        TextFlagCapSentences = 16384, TextFlagCapWords = 8192, TextFlagCapCharacters = 4096,
        TextFlagNoSuggestions = 524288, TextFlagMultiLine = 131072, TextFlagAutoCorrect = 32768,
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(Java.Lang.ICharSequence text, int start, int before, int after) { Text = text?.ToString() ?? ""; Start = start; BeforeCount = before; AfterCount = after; }
        public string Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    public interface IEditable : Java.Lang.ICharSequence
    {
    }

    public interface ITextWatcher : IJavaObject
    {
        void AfterTextChanged(IEditable s);
        void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after);
        void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count);
    }

    public interface ISpanned : Java.Lang.ICharSequence
    {
    }

    public interface IInputFilter : IJavaObject
    {
        Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend);
    }

    public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
    {
        public InputFilterLengthFilter(int max) { Max = max; }
        public int Max { get; }
        public Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            // Unlike Android's LengthFilter, a cut that would split a surrogate pair is not moved
            // back one character.
            var keep = Max - (dest?.ToString().Length ?? 0) + (dend - dstart);
            if (keep >= end - start) return null;
            return new Java.Lang.String(keep <= 0 ? "" : source.ToString().Substring(start, keep));
        }
    }

    public static class TextUtils
    {
        public static bool IsEmpty(string str) => string.IsNullOrEmpty(str);

        public sealed class TruncateAt : Java.Lang.Object
        {
            TruncateAt(string name) { Name = name; }
            public string Name { get; }
            public static TruncateAt End { get; } = new TruncateAt("END");
            public static TruncateAt Middle { get; } = new TruncateAt("MIDDLE");
            public static TruncateAt Start { get; } = new TruncateAt("START");
            public static TruncateAt Marquee { get; } = new TruncateAt("MARQUEE");
        }
    }
}

namespace Android.Text.Method
{
    public interface IMovementMethod : IJavaObject { }
    public interface ITransformationMethod : IJavaObject { }
}
