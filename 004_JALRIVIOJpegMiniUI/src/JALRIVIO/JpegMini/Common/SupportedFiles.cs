using System;
using System.IO;
using System.Linq;

namespace JALRIVIO.JPEGMini.Common
{
    /// <summary>
    /// Which files the optimizer takes, by extension: JPEG photos and the video containers the
    /// transcoder reads.
    /// </summary>
    public static class SupportedFiles
    {
        private static readonly string[] PhotoExtensions = { ".jpg", ".jpeg", ".jpe", ".jfif" };

        private static readonly string[] VideoExtensions = { ".mp4", ".mov", ".m4v" };

        public static bool IsSupportedFile(this string path)
        {
            return path.IsPhotoFile() || path.IsVideoFile();
        }

        /// <summary>
        /// The same check as IsSupportedFile; the mini-mode window uses this name.
        /// </summary>
        public static bool IsSupported(this string path)
        {
            return path.IsSupportedFile();
        }

        public static bool IsPhotoFile(this string path)
        {
            return HasExtension(path, PhotoExtensions);
        }

        public static bool IsVideoFile(this string path)
        {
            return HasExtension(path, VideoExtensions);
        }

        private static bool HasExtension(string path, string[] extensions)
        {
            if (string.IsNullOrEmpty(path))
                return false;
            var extension = Path.GetExtension(path);
            return extensions.Any(e => e.Equals(extension, StringComparison.OrdinalIgnoreCase));
        }
    }
}
