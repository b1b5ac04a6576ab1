// Stand-in for Mono.Android's Java.Util.Zip: a zip input stream reading the entries of a zip archive one after the
// other, over .NET's zip reader.
using System.IO;
using System.IO.Compression;

namespace Java.Util.Zip
{
    public class ZipEntry : Java.Lang.Object
    {
        public ZipEntry(string name) { Name = name; }
        public string Name { get; }
        public bool IsDirectory => Name.EndsWith("/");
    }

    public class ZipInputStream : Java.Lang.Object
    {
        readonly ZipArchive archive;
        int next;
        Stream current;

        public ZipInputStream(Stream input) { archive = new ZipArchive(input, ZipArchiveMode.Read); }

        /// <summary>The next entry, whose bytes Read then gives; null after the last.</summary>
        public ZipEntry NextEntry
        {
            get
            {
                current?.Dispose();
                current = null;
                if (next >= archive.Entries.Count) return null;
                var entry = archive.Entries[next++];
                current = entry.FullName.EndsWith("/") ? Stream.Null : entry.Open();
                return new ZipEntry(entry.FullName);
            }
        }

        /// <summary>Bytes of the current entry; -1 at its end.</summary>
        public int Read(byte[] buffer, int offset, int count) => current == null ? -1 : current.Read(buffer, offset, count) is var n && n > 0 ? n : -1;

        protected override void Dispose(bool disposing)
        {
            if (disposing) { current?.Dispose(); archive.Dispose(); }
            base.Dispose(disposing);
        }
    }
}
