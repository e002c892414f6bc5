using System;

namespace JALRIVIO.JpegMini.BL.Video
{
    /// <summary>
    /// Thrown when the folder a video is exported to cannot be created.
    /// </summary>
    public sealed class ExportFolderException : Exception
    {
        public ExportFolderException() : base("The export folder could not be created")
        {
        }
    }
}
