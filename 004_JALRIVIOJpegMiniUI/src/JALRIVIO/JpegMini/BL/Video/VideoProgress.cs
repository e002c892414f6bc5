namespace JALRIVIO.JpegMini.BL.Video
{
    /// <summary>
    /// One progress report of the transcoder: percent done and the time text it printed.
    /// </summary>
    public sealed class VideoProgress
    {
        public double Progress { get; set; }

        public string Time { get; set; }
    }
}
