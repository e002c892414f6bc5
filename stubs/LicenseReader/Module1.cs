// Stand-in for the maker's native licence reader (Module1 and the native license_reader type), which can't be had.
// It reads no licence: license_reader_parse_license refuses every one (it never answers License_Reader.LROK),
// and license_reader_delete has nothing to free.
namespace JALRIVIO.JpegMini
{
    internal struct license_reader
    {
    }

    internal static unsafe class Module1
    {
        // Any code other than LROK (0) is a refusal; LRBADEXPIRATION (2) would claim a licence that has expired.
        private const int NoLicense = 1;

        internal static int license_reader_parse_license(license_reader* lr)
        {
            return NoLicense;
        }

        internal static void license_reader_delete(license_reader* lr)
        {
        }
    }
}
