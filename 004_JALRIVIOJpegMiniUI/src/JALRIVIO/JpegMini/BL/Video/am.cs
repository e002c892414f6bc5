using System;

namespace JALRIVIO.JpegMini.BL.Video
{
    public static class am
    {
        /// <summary>
        /// The size, in pixels, a video is resized to.
        /// </summary>
        public sealed class gp
        {
            public int Width { get; set; }

            public int Height { get; set; }
        }

        /// <summary>
        /// Thrown when the folder a video is exported to cannot be created.
        /// </summary>
        public sealed class gt : Exception
        {
            public gt() : base("The export folder could not be created")
            {
            }
        }
    }
}
