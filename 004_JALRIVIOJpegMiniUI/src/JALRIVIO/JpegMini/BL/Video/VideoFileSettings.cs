using System.IO;

namespace JALRIVIO.JpegMini.BL.Video
{
    /// <summary>
    /// What the transcoder reported about one video, and the temporary files of its optimization.
    /// </summary>
    public sealed class VideoFileSettings
    {
        /// <summary>
        /// The lower-case names are the transcoder's codec names, parsed as they come.
        /// </summary>
        public enum SupportedCodecTypes
        {
            avc1,
            hevc
        }

        public ErrorsProcessor.CurrentType ResultCode { get; set; }

        public FileInfo Path { get; set; }

        public bool IsInterlaced { get; set; }

        /// <summary>
        /// Target bitrate in kbps.
        /// </summary>
        public int Vb { get; set; }

        public int Vmaxb { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public SupportedCodecTypes CodecType { get; set; }

        public string TempPath { get; set; }

        public string PreviewTempPath { get; set; }
    }
}
