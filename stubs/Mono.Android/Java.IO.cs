// Stand-in for Mono.Android's Java.IO, Java.Net, Java.Util and Javax.Crypto types the code calls, over the
// .NET file system and collections. App folders lie under ANDROID_DATA (else the temp folder).
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Java.IO
{
    public interface ISerializable : IJavaObject
    {
    }

    public class FileReader : Java.Lang.Object
    {
        /// <summary>Opens the file as Java does: a missing one throws Java's FileNotFoundException.</summary>
        public FileReader(File file)
        {
            if (!System.IO.File.Exists(file.Path)) throw new FileNotFoundException(file.Path + " (No such file or directory)");
            Reader = new System.IO.StreamReader(file.Path);
        }
        internal System.IO.TextReader Reader { get; }
        protected override void Dispose(bool disposing) { if (disposing) Reader.Dispose(); base.Dispose(disposing); }
    }

    public class BufferedReader : Java.Lang.Object
    {
        readonly FileReader reader;
        public BufferedReader(FileReader reader) { this.reader = reader; }
        public string ReadLine() => reader.Reader.ReadLine();
        public System.Threading.Tasks.Task<string> ReadLineAsync() => reader.Reader.ReadLineAsync();
        public void Close() => reader.Dispose();
    }

    public class File : Java.Lang.Object
    {
        public static readonly string Separator = "/";
        public File(string path) { Path = path; }
        public File(string parent, string child) { Path = System.IO.Path.Combine(parent ?? "", child); }
        public File(File parent, string child) : this(parent?.Path, child) { }

        internal static File InAppData(string name)
        {
            var root = System.Environment.GetEnvironmentVariable("ANDROID_DATA") ?? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "android-data");
            var dir = System.IO.Path.Combine(root, name);
            System.IO.Directory.CreateDirectory(dir);
            return new File(dir);
        }

        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
        public string CanonicalPath => AbsolutePath;
        public string Name => System.IO.Path.GetFileName(Path);
        public string Parent => System.IO.Path.GetDirectoryName(AbsolutePath);
        public File ParentFile => new File(Parent);
        public bool Exists() => System.IO.File.Exists(Path) || System.IO.Directory.Exists(Path);
        public bool IsDirectory => System.IO.Directory.Exists(Path);
        public bool IsFile => System.IO.File.Exists(Path);
        public long Length() => IsFile ? new System.IO.FileInfo(Path).Length : 0;
        /// <summary>
        /// Mkdirs always returns true in this stub, unlike Java, which returns false when the
        /// directory already exists or cannot be made.
        /// </summary>
        public bool Mkdirs() { System.IO.Directory.CreateDirectory(Path); return true; }
        /// <summary>
        /// Mkdir also creates missing parent folders here, unlike Java, which fails when the parent
        /// does not exist.
        /// </summary>
        public bool Mkdir() => Mkdirs();
        public bool CreateNewFile()
        {
            if (Exists()) return false;
            System.IO.File.Create(Path).Dispose();
            return true;
        }
        public bool Delete()
        {
            // A directory that still holds entries throws from .NET here, unlike Java's delete,
            // which returns false.
            if (IsFile) System.IO.File.Delete(Path);
            else if (IsDirectory) System.IO.Directory.Delete(Path);
            else return false;
            return true;
        }
        public File[] ListFiles() => IsDirectory ? Array.ConvertAll(System.IO.Directory.GetFileSystemEntries(Path), p => new File(p)) : null;
        public override string ToString() => Path;
        public static File CreateTempFile(string prefix, string suffix, File directory)
        {
            // No prefix length is checked here, unlike Java, which throws IllegalArgumentException
            // for a prefix shorter than three characters.
            var path = System.IO.Path.Combine(directory?.Path ?? System.IO.Path.GetTempPath(), prefix + Guid.NewGuid().ToString("N") + (suffix ?? ".tmp"));
            System.IO.File.Create(path).Dispose();
            return new File(path);
        }
    }

    public sealed class FileDescriptor : Java.Lang.Object
    {
        internal FileDescriptor(string path) { Path = path; }
        internal string Path { get; }
    }

    public class IOException : Java.Lang.Exception
    {
        public IOException() { }
        public IOException(string message) : base(message) { }
    }

    public class FileNotFoundException : IOException
    {
        public FileNotFoundException() { }
        public FileNotFoundException(string message) : base(message) { }
    }

    public class FileOutputStream : Java.Lang.Object
    {
        readonly System.IO.Stream stream;
        public FileOutputStream(File file) { stream = System.IO.File.Create(file.Path); }
        public FileOutputStream(string path) { stream = System.IO.File.Create(path); }
        public FileOutputStream(FileDescriptor fd) { stream = System.IO.File.Create(fd.Path); }
        public void Write(byte[] buffer) => stream.Write(buffer, 0, buffer.Length);
        public void Write(byte[] buffer, int offset, int count) => stream.Write(buffer, offset, count);
        public System.Threading.Tasks.Task WriteAsync(byte[] buffer) => stream.WriteAsync(buffer, 0, buffer.Length);
        public System.Threading.Tasks.Task WriteAsync(byte[] buffer, int offset, int count) => stream.WriteAsync(buffer, offset, count);
        public void Flush() => stream.Flush();
        public void Close() => stream.Dispose();
        protected override void Dispose(bool disposing) { if (disposing) stream.Dispose(); }
    }
}

namespace Java.Util
{
    public sealed class Locale : Java.Lang.Object, Java.IO.ISerializable
    {
        static Locale current;
        public Locale(string language) : this(language, "") { }
        public Locale(string language, string country) { Language = language; Country = country; }
        public string Language { get; }
        public string Country { get; }
        public static Locale Default
        {
            get => current ??= new Locale(System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName,
                System.Globalization.RegionInfo.CurrentRegion.TwoLetterISORegionName);
            set => current = value;
        }
        public static Locale English => new Locale("en");
        public static Locale German => new Locale("de");
        public static Locale French => new Locale("fr");
        public static Locale Italian => new Locale("it");
        public static Locale Us => new Locale("en", "US");
        public override string ToString() => string.IsNullOrEmpty(Country) ? Language : Language + "_" + Country;

        // The locale of one use: only the display locale is kept apart from the default.
        public static Locale DisplayDefault { get; private set; }
        /// <summary>
        /// Setting the Format category replaces Default here, unlike Java, where setDefault with a
        /// category leaves getDefault() unchanged.
        /// </summary>
        public static void SetDefault(Category category, Locale locale) { if (category == Category.Display) DisplayDefault = locale; else Default = locale; }
        public enum Category { Display, Format }
    }

    public sealed class UUID : Java.Lang.Object
    {
        readonly Guid value;
        UUID(Guid value) { this.value = value; }
        public static UUID RandomUUID() => new UUID(Guid.NewGuid());
        /// <summary>
        /// Bad input throws .NET's FormatException here, unlike Java, which throws
        /// IllegalArgumentException, and Guid.Parse also accepts forms such as braced text.
        /// </summary>
        public static UUID FromString(string name) => new UUID(Guid.Parse(name));
        public override string ToString() => value.ToString();
    }

    public class Date : Java.Lang.Object
    {
        public Date() : this(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()) { }
        public Date(long time) { Time = time; }
        public long Time { get; set; }
    }
}

namespace Java.Util.Concurrent
{
    public interface IExecutor : IJavaObject
    {
        void Execute(Java.Lang.IRunnable command);
    }

    public enum TimeUnit
    {
        Milliseconds, Seconds, Minutes, Hours, Days,
    }

    public static class TimeUnitExtensions
    {
    }
}

namespace Javax.Crypto
{
    public class BadPaddingException : Java.Security.GeneralSecurityException
    {
        public BadPaddingException() { }
        public BadPaddingException(string message) : base(message) { }
    }

    public class IllegalBlockSizeException : Java.Security.GeneralSecurityException
    {
        public IllegalBlockSizeException() { }
        public IllegalBlockSizeException(string message) : base(message) { }
    }
}

namespace Java.Security
{
    public class GeneralSecurityException : Java.Lang.Exception
    {
        public GeneralSecurityException() { }
        public GeneralSecurityException(string message) : base(message) { }
    }
}
