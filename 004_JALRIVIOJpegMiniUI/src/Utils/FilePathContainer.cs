/*
 * Pairs a file path with an export folder that defaults to empty.
 */
namespace JALRIVIO.JpegMini.UI.Utils
{
    internal sealed class FilePathContainer
    {
        public string FilePath { get; set; }

        public string ExportFolder { get; set; } = string.Empty;
    }
}
