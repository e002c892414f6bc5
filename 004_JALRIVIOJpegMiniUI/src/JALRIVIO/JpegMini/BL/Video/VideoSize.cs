namespace JALRIVIO.JpegMini.BL.Video
{
    /// <summary>
    /// The size, in pixels, a video is resized to.
    /// </summary>
    public sealed class VideoSize
    {
        public int Width { get; set; }

        public int Height { get; set; }
    }
}
