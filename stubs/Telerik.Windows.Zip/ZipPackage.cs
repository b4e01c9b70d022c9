// Stand-in for the Telerik.Windows.Zip library (not served by any registry): the members that
// DriverSetup, ServiceToolDbHelper and CentralModelLib call, doing the zip work with
// System.IO.Compression.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Compression = System.IO.Compression;

namespace Telerik.Windows.Zip
{
    /// <summary>
    /// A zip archive read from a stream; its Entries hold FullName, ExternalAttributes, Length and Open().
    /// </summary>
    public class ZipArchive : Compression.ZipArchive
    {
        public ZipArchive(Stream stream) : base(stream)
        {
        }
    }

    /// <summary>
    /// A zip package opened for reading (Open), created (Create, CreateFile) or opened for adding
    /// (OpenFile, whatever the access asked for). Entry names are kept as given.
    /// </summary>
    public class ZipPackage : IDisposable
    {
        private readonly Stream _stream;
        private readonly Compression.ZipArchive _archive;

        private ZipPackage(Stream stream, Compression.ZipArchiveMode mode)
        {
            _stream = stream;
            _archive = new Compression.ZipArchive(stream, mode, true);
        }

        /// <summary>
        /// True when the stream holds a readable zip archive; the stream is left at its start position.
        /// </summary>
        public static bool IsZipFile(Stream stream)
        {
            long position = stream.Position;
            try
            {
                using (new Compression.ZipArchive(stream, Compression.ZipArchiveMode.Read, true))
                {
                    return true;
                }
            }
            catch (InvalidDataException)
            {
                return false;
            }
            finally
            {
                stream.Position = position;
            }
        }

        public static ZipPackage Open(Stream stream)
        {
            return new ZipPackage(stream, Compression.ZipArchiveMode.Read);
        }

        public static ZipPackage Create(Stream stream)
        {
            return new ZipPackage(stream, Compression.ZipArchiveMode.Create);
        }

        public static ZipPackage CreateFile(string fileName)
        {
            return new ZipPackage(new FileStream(fileName, FileMode.Create), Compression.ZipArchiveMode.Create);
        }

        /// <summary>
        /// Opens an existing package so that entries can be added, also when only read access is asked for.
        /// </summary>
        public static ZipPackage OpenFile(string fileName, FileAccess access)
        {
            return new ZipPackage(new FileStream(fileName, FileMode.Open, FileAccess.ReadWrite), Compression.ZipArchiveMode.Update);
        }

        public IEnumerable<ZipPackageEntry> ZipPackageEntries
        {
            get { return _archive.Entries.Select(e => new ZipPackageEntry(e)).ToList(); }
        }

        public void Add(string fileName, string fileNameInZip)
        {
            using (var file = File.OpenRead(fileName))
            {
                AddStream(file, fileNameInZip);
            }
        }

        public void AddStream(Stream stream, string fileNameInZip)
        {
            using (var entryStream = _archive.CreateEntry(fileNameInZip).Open())
            {
                stream.CopyTo(entryStream);
            }
        }

        /// <summary>
        /// Writes the package out; closeStream also closes the stream it was opened on.
        /// </summary>
        public void Close(bool closeStream)
        {
            _archive.Dispose();
            if (closeStream)
            {
                _stream.Dispose();
            }
        }

        public void Dispose()
        {
            Close(true);
        }
    }

    public class ZipPackageEntry
    {
        private readonly Compression.ZipArchiveEntry _entry;

        internal ZipPackageEntry(Compression.ZipArchiveEntry entry)
        {
            _entry = entry;
        }

        public string FileNameInZip
        {
            get { return _entry.FullName; }
        }

        /// <summary>
        /// The MS-DOS attributes of the entry; a name ending in a separator is a directory too.
        /// </summary>
        public FileAttributes Attributes
        {
            get
            {
                var attributes = (FileAttributes)(_entry.ExternalAttributes & 0xFFFF);
                return _entry.FullName.EndsWith("/") || _entry.FullName.EndsWith("\\") ? attributes | FileAttributes.Directory : attributes;
            }
        }

        public int UncompressedSize
        {
            get { return (int)_entry.Length; }
        }

        public Stream OpenInputStream()
        {
            return _entry.Open();
        }
    }
}
