namespace JALRIVIO.JpegMini.BL.Video
{
    /// <summary>
    /// The transcoder's result codes, as its exit code or a line of its error output.
    /// </summary>
    public enum TranscoderResult
    {
        Success = 0,
        NoLicense = 18,
        RaceToEnd = 20,
        InvalidFormat = 27
    }
}
