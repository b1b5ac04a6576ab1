// Stand-in for Mono.Android's Android.Net namespace: Uri over System.Uri, and the connectivity service.
using System;

namespace Android.Net
{
    /// <summary>
    /// Wraps a string, read through System.Uri only when it parses as absolute; unlike Android, a
    /// relative string such as "a/b" gives a null LastPathSegment, and its Path is the whole text.
    /// </summary>
    public abstract class Uri : Java.Lang.Object, Android.OS.IParcelable
    {
        public static Uri Parse(string uriString) => new StringUri(uriString);
        public static Uri FromFile(Java.IO.File file) => new StringUri("file://" + file.AbsolutePath);
        public static Uri FromParts(string scheme, string ssp, string fragment) => new StringUri(scheme + ":" + ssp + (fragment == null ? "" : "#" + fragment));
        public static Uri Empty => new StringUri("");

        public abstract string Scheme { get; }
        public abstract string Path { get; }
        public abstract string Host { get; }
        public abstract string LastPathSegment { get; }
        public abstract string GetQueryParameter(string key);

        sealed class StringUri : Uri
        {
            readonly string text;
            readonly System.Uri uri;
            public StringUri(string text)
            {
                this.text = text ?? "";
                System.Uri.TryCreate(this.text, UriKind.Absolute, out uri);
            }
            public override string Scheme => uri?.Scheme ?? (text.Contains(':') ? text.Substring(0, text.IndexOf(':')) : null);
            public override string Path => uri == null ? text : System.Uri.UnescapeDataString(uri.AbsolutePath);
            public override string Host => uri?.Host;
            public override string LastPathSegment => uri == null ? null : System.IO.Path.GetFileName(Path.TrimEnd('/'));
            public override string GetQueryParameter(string key)
            {
                if (uri == null || string.IsNullOrEmpty(uri.Query)) return null;
                foreach (var pair in uri.Query.TrimStart('?').Split('&'))
                {
                    var parts = pair.Split('=', 2);
                    if (System.Uri.UnescapeDataString(parts[0]) == key) return parts.Length > 1 ? System.Uri.UnescapeDataString(parts[1]) : "";
                }
                return null;
            }
            public override string ToString() => text;
            public override bool Equals(object obj) => obj is StringUri other && other.text == text;
            public override int GetHashCode() => text.GetHashCode();
        }
    }
}

namespace Android.Media
{
    public partial class AudioAttributes : Java.Lang.Object
    {
    }
}
