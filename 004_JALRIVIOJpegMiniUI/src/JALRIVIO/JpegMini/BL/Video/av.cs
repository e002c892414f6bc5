namespace JALRIVIO.JpegMini.BL.Video
{
    public static class av
    {
        public static class mp
        {
            /// <summary>
            /// The transcoder's result codes, as its exit code or a line of its error output.
            /// </summary>
            public enum mq
            {
                Success = 0,
                NoLicense = 18,
                RaceToEnd = 20,
                InvalidFormat = 27
            }
        }
    }
}
