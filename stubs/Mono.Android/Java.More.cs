// Stand-in for more of Mono.Android's Java.Lang, Java.IO and Android.Runtime types: Void, Long, Math and
// linkage errors; input streams over .NET streams, as the binding hands them to managed code.
using System;
using System.IO;

namespace Java.Lang
{
    public sealed class Void : Object
    {
        Void() { }
    }

    public sealed class Long : Object
    {
        public Long(long value) { Value = value; }
        public long Value { get; }
        /// <summary>
        /// long.TryParse accepts leading and trailing white space, unlike Java's parseLong, which
        /// throws for it.
        /// </summary>
        public static long ParseLong(string s) => long.TryParse(s, out var value) ? value : throw new NumberFormatException("For input string: \"" + s + "\"");
        public override string ToString() => Value.ToString();
    }

    public class NumberFormatException : IllegalArgumentException
    {
        public NumberFormatException(string message) : base(message) { }
    }

    public static class Math
    {
        public const double Pi = System.Math.PI;
        public const double E = System.Math.E;
        public static long Max(long a, long b) => System.Math.Max(a, b);
    }

    public class Error : Throwable
    {
        public Error() { }
        public Error(string message) : base(message) { }
    }

    public class NoSuchMethodError : Error
    {
        public NoSuchMethodError() { }
        public NoSuchMethodError(string message) : base(message) { }
    }
}

namespace Java.IO
{
    public abstract class InputStream : Java.Lang.Object
    {
        public abstract int Read(byte[] buffer, int offset, int length);
        /// <summary>
        /// The read runs synchronously and its finished result is wrapped in a task.
        /// </summary>
        public System.Threading.Tasks.Task<int> ReadAsync(byte[] buffer, int offset, int length) => System.Threading.Tasks.Task.FromResult(Read(buffer, offset, length));
        public virtual void Reset() => throw new IOException("mark/reset not supported");
        public virtual void Close() { }
        protected override void Dispose(bool disposing) { if (disposing) Close(); base.Dispose(disposing); }
    }

    /// <summary>An input stream over a .NET stream (the binding passes java.io.InputStream as System.IO.Stream);
    /// Reset returns to the start of a seekable stream.</summary>
    public class BufferedInputStream : InputStream
    {
        readonly Stream stream;
        public BufferedInputStream(Stream stream) { this.stream = stream; }
        /// <summary>
        /// At the end of the stream this returns 0, as .NET streams do, unlike Java's read, which
        /// returns -1.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int length) => stream.Read(buffer, offset, length);
        public override void Reset()
        {
            if (!stream.CanSeek) base.Reset();
            stream.Position = 0;
        }
        public override void Close() => stream.Dispose();
    }
}

namespace Android.Runtime
{
    /// <summary>The .NET stream the binding wraps around a java.io.InputStream.</summary>
    public class InputStreamInvoker : Stream
    {
        public InputStreamInvoker(Java.IO.InputStream stream) { BaseInputStream = stream; }
        public Java.IO.InputStream BaseInputStream { get; }
        public override bool CanRead => true;
        public override bool CanSeek => false;
        public override bool CanWrite => false;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override int Read(byte[] buffer, int offset, int count) { var n = BaseInputStream.Read(buffer, offset, count); return n < 0 ? 0 : n; }
        public override void Flush() { }
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
        public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        protected override void Dispose(bool disposing) { if (disposing) BaseInputStream.Dispose(); base.Dispose(disposing); }
    }
}

namespace Java.Net
{
    public class URISyntaxException : Java.Lang.Exception
    {
        public URISyntaxException(string input, string reason) : base(reason + ": " + input) { Input = input; Reason = reason; }
        public string Input { get; }
        public string Reason { get; }
    }
}
