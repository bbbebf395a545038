using System;
using System.IO;

namespace GALRALIX.ConnectCaseCenter.AutoUpdate.Client
{
    /// <summary>
    /// A package the portal offers, and the file it is downloaded into.
    /// </summary>
    public class UpdateContext
    {
        /// <summary>
        /// Built by RequestUpdate; FileSizeInBytes is the package length the portal reported.
        /// </summary>
        internal UpdateContext(Uri packageLocation, FileInfo file, long fileSizeInBytes)
        {
            PackageLocation = packageLocation;
            File = file;
            FileSizeInBytes = fileSizeInBytes;
        }

        internal Uri PackageLocation { get; }

        public FileInfo File { get; }

        public long FileSizeInBytes { get; }
    }
}
