using System;

namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// Information about a file stored on the controller.
    /// </summary>
    public class ObjectDetailsForGetFileInfo
    {
        #region PROPERTIES

        /// <summary>File ID.</summary>
        public byte FileId { get; set; }

        /// <summary>File size in bytes.</summary>
        public int FileSize { get; set; }

        /// <summary>Time stamp of the file.</summary>
        public DateTime FileTimeStamp { get; set; }

        /// <summary>CRC of the file (4 bytes).</summary>
        public byte[] FileCRC { get; set; }

        #endregion PROPERTIES
    }
}
