// Stand-in for Unity's SharpZipLib package (namespaces Unity.SharpZipLib.Zip and Unity.SharpZipLib.Core; not
// served), written from what the callers (ZipManager) use. Everything hands on to the served NuGet package
// SharpZipLib 1.4.2 (ICSharpCode.SharpZipLib): ZipEntry and ZipFile wrap its entry and archive, ZipOutputStream is its
// output stream with an overload for these entries, CompressionMethod has its values, ZipStrings and StreamUtils call
// its static members.
using System;
using System.Collections;
using System.IO;
using Lib = ICSharpCode.SharpZipLib;

namespace Unity.SharpZipLib.Zip
{
    public enum CompressionMethod
    {
        Stored = (int)Lib.Zip.CompressionMethod.Stored,
        Deflated = (int)Lib.Zip.CompressionMethod.Deflated,
        Deflate64 = (int)Lib.Zip.CompressionMethod.Deflate64,
    }

    public static class ZipStrings
    {
        /// <summary>The code page of entry names that are not flagged as Unicode.</summary>
        public static int CodePage
        {
            get => Lib.Zip.ZipStrings.CodePage;
            set => Lib.Zip.ZipStrings.CodePage = value;
        }
    }

    public class ZipEntry
    {
        internal readonly Lib.Zip.ZipEntry entry;

        public ZipEntry(string name) { entry = new Lib.Zip.ZipEntry(name); }
        internal ZipEntry(Lib.Zip.ZipEntry entry) { this.entry = entry; }

        public string Name => entry.Name;
        public bool IsFile => entry.IsFile;
        public bool IsUnicodeText => entry.IsUnicodeText;
        public DateTime DateTime { get => entry.DateTime; set => entry.DateTime = value; }
        public long Size { get => entry.Size; set => entry.Size = value; }
        public CompressionMethod CompressionMethod
        {
            get => (CompressionMethod)(int)entry.CompressionMethod;
            set => entry.CompressionMethod = (Lib.Zip.CompressionMethod)(int)value;
        }
        public override string ToString() => entry.ToString();
    }

    /// <summary>A zip archive read from a seekable stream; enumerates its entries in archive order.</summary>
    public class ZipFile : IEnumerable, IDisposable
    {
        readonly Lib.Zip.ZipFile zipFile;

        public ZipFile(Stream stream) { zipFile = new Lib.Zip.ZipFile(stream); }

        public string Password { set => zipFile.Password = value; }

        public IEnumerator GetEnumerator()
        {
            foreach (Lib.Zip.ZipEntry entry in zipFile) yield return new ZipEntry(entry);
        }

        public Stream GetInputStream(ZipEntry entry) => zipFile.GetInputStream(entry.entry);

        public void Dispose() => ((IDisposable)zipFile).Dispose();
    }

    public class ZipOutputStream : Lib.Zip.ZipOutputStream
    {
        public ZipOutputStream(Stream baseOutputStream) : base(baseOutputStream) { }

        public void PutNextEntry(ZipEntry entry) => base.PutNextEntry(entry.entry);
    }
}

namespace Unity.SharpZipLib.Core
{
    public static class StreamUtils
    {
        public static void Copy(Stream source, Stream destination, byte[] buffer) => Lib.Core.StreamUtils.Copy(source, destination, buffer);
    }
}
