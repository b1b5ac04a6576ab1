// Stand-in for Mono.Android's Java.Lang, Java.IO, Java.Net, Java.Util and Javax.Crypto types the code calls:
// plain .NET objects in place of Java peers.
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Runtime;

namespace Java.Lang
{
    [Register("java/lang/Object")]
    public class Object : IJavaObject
    {
        static long nextHandle;

        public Object()
        {
            // Handles are counter values in this stub, not JNI references.
            Handle = new IntPtr(Interlocked.Increment(ref nextHandle));
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            Handle = handle == IntPtr.Zero ? new IntPtr(Interlocked.Increment(ref nextHandle)) : handle;
        }

        public IntPtr Handle { get; private set; }

        public virtual Class Class => new Class(GetType());

        public static implicit operator Object(string value) => value == null ? null : new String(value);
        public static implicit operator Object(int value) => new Integer(value);
        public static implicit operator Object(bool value) => new Boolean(value);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public sealed class Class : Object
    {
        public Class(Type type) { Type = type; }
        public Type Type { get; }
        public string Name => Type.FullName;
        public string SimpleName => Type.Name;
        public static Class FromType(Type type) => new Class(type);
    }

    public interface ICharSequence : IJavaObject
    {
    }

    public sealed class String : Object, ICharSequence
    {
        readonly string value;
        public String(string value) { this.value = value; }
        public override string ToString() => value;
        public override bool Equals(object obj) => obj is String other && other.value == value;
        public override int GetHashCode() => value?.GetHashCode() ?? 0;
    }

    public sealed class Integer : Object
    {
        public Integer(int value) { Value = value; }
        public int Value { get; }
        public int IntValue() => Value;
        public override string ToString() => Value.ToString();

        /// <summary>
        /// int.TryParse accepts leading and trailing white space, unlike Java's parseInt, which
        /// throws NumberFormatException for it.
        /// </summary>
        public static int ParseInt(string s) => int.TryParse(s, out var value) ? value : throw new NumberFormatException("For input string: \"" + s + "\"");
    }

    public sealed class Boolean : Object
    {
        public Boolean(bool value) { Value = value; }
        public bool Value { get; }
        public bool BooleanValue() => Value;
        public override string ToString() => Value ? "true" : "false";
    }

    public interface IRunnable : IJavaObject
    {
        void Run();
    }

    public class Runnable : Object, IRunnable
    {
        readonly Action action;
        public Runnable(Action action) { this.action = action; }
        public void Run() => action?.Invoke();
    }

    public class Throwable : System.Exception, IJavaObject
    {
        public Throwable() { }
        public Throwable(string message) : base(message) { }
        public Throwable(string message, System.Exception inner) : base(message, inner) { }
        public IntPtr Handle => IntPtr.Zero;
        public virtual string LocalizedMessage => Message;
        public void Dispose() { }
        public static Throwable FromException(System.Exception e) => e as Throwable ?? new Throwable(e.Message, e);
    }

    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException() { }
        public RuntimeException(string message) : base(message) { }
    }

    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException() { }
        public IllegalStateException(string message) : base(message) { }
    }

    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException() { }
        public IllegalArgumentException(string message) : base(message) { }
    }

    public class SecurityException : RuntimeException
    {
        public SecurityException() { }
        public SecurityException(string message) : base(message) { }
    }

    public class Thread : Object
    {
        readonly IRunnable runnable;
        public Thread(IRunnable runnable) { this.runnable = runnable; }
        public Thread(Action action) { runnable = new Runnable(action); }
        /// <summary>
        /// The thread is started as a background thread, unlike Java, where a new thread is not a
        /// daemon by default and so keeps the process alive.
        /// </summary>
        public void Start() => new System.Threading.Thread(() => runnable.Run()) { IsBackground = true }.Start();
        public static void Sleep(long milliseconds) => System.Threading.Thread.Sleep((int)milliseconds);
    }

    public static class JavaSystem
    {
        public static long CurrentTimeMillis() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        public static void Exit(int status) => System.Environment.Exit(status);
        public static void Gc() => GC.Collect();
    }

    public class Runtime : Object
    {
        static readonly Runtime runtime = new Runtime();
        public static Runtime GetRuntime() => runtime;
        public long MaxMemory() => GC.GetGCMemoryInfo().TotalAvailableMemoryBytes;
        public long TotalMemory() => GC.GetTotalMemory(false);
        public long FreeMemory() => Math.Max(0, GC.GetGCMemoryInfo().TotalAvailableMemoryBytes - GC.GetTotalMemory(false));
        public void Gc() => GC.Collect();
        /// <summary>The stand-in device runs no programs: every command fails as a missing binary does.</summary>
        public Object Exec(string command) => throw new Java.IO.IOException("Cannot run program \"" + command.Split(' ')[0] + "\": error=2, No such file or directory");
    }
}
