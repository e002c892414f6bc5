/*
 * Checks that License_Reader.ParseLicense refuses the licence with a code other than LROK or
 * LRBADEXPIRATION, and that Delete and Dispose may each be called twice, after which IsNull
 * reports true.
 */
using JALRIVIO.JpegMini;
using Xunit;

namespace JPEGmini.Tests
{
    public class LicenseReaderTests
    {
        [Fact]
        public void ParseLicense_RefusesTheLicence_ThenDeleteAndDisposeCanEachBeCalledTwice()
        {
            var reader = new License_Reader();

            var result = reader.ParseLicense();

            Assert.NotEqual(License_Reader.LROK, result);
            Assert.NotEqual(License_Reader.LRBADEXPIRATION, result);
            reader.Delete();
            reader.Delete();
            reader.Dispose();
            reader.Dispose();
            Assert.True(reader.IsNull());
        }
    }
}
