// Stand-in for the vendor toolkit's Resco.IO.Zip namespace (ZipArchive): reads a zip file and
// extracts entries from it, handing the work on to System.IO.Compression. That library reads no
// encrypted entries, so the password is not used: an entry stored with encryption cannot be
// extracted here.
using System.IO;

namespace Resco.IO.Zip
{
    public enum ZipArchiveMode
    {
        Extract
    }

    public class ZipArchive
    {
        private readonly FileStream _file;
        private readonly System.IO.Compression.ZipArchive _archive;

        /// <summary>
        /// Opens the zip file for extracting, sharing it with others as the share mode allows.
        /// </summary>
        public ZipArchive(string fileName, ZipArchiveMode mode, FileShare share)
        {
            _file = new FileStream(fileName, FileMode.Open, FileAccess.Read, share);
            try
            {
                _archive = new System.IO.Compression.ZipArchive(_file, System.IO.Compression.ZipArchiveMode.Read);
            }
            catch
            {
                _file.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Writes the entry into the destination folder under its own name, replacing a file that
        /// is there. A missing entry throws FileNotFoundException.
        /// </summary>
        /// <param name="password">The entry's password; see the note at the top of this file.</param>
        /// <param name="state">Not used by any caller, which all pass null.</param>
        public void Extract(string entryName, string destinationDirectory, string password, object state)
        {
            var entry = _archive.GetEntry(entryName);
            if (entry == null)
            {
                throw new FileNotFoundException("The zip file has no entry " + entryName + ".", entryName);
            }
            Directory.CreateDirectory(destinationDirectory);
            using (var input = entry.Open())
            using (var output = new FileStream(Path.Combine(destinationDirectory, entryName), FileMode.Create, FileAccess.Write))
            {
                input.CopyTo(output);
            }
        }

        public void Close()
        {
            _archive.Dispose();
            _file.Dispose();
        }
    }
}
