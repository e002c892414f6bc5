// Stand-in for the external video transcoder BMTranscoder-Release.exe, which can't be had. It transcodes nothing.
// It keeps the transcoder's own licence check: every call (streaminfo or compression) needs a video licence,
// passed as "license.file =<path>", and no licence issued here passes it. So every call answers as the real
// transcoder does without a licence: "Result=No license(18)" on the error output, exit code 18.
using System;

namespace BMTranscoder
{
    internal static class Program
    {
        private const int NoLicense = 18;

        private static int Main(string[] args)
        {
            Console.Error.WriteLine("Result=No license(" + NoLicense + ")");
            return NoLicense;
        }
    }
}
