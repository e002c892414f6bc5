/*
 * Exception types for license reading; the native variant keeps a fixed message and carries the
 * integer error code in _err.
 */
using System;

namespace JALRIVIO.JpegMini
{
    public class LicenseReaderException : Exception
    {
        public LicenseReaderException(string msg) : base(msg)
        {
        }
    }
    public class LicenseReaderNativeException : LicenseReaderException
    {
        public int _err;
        public LicenseReaderNativeException(int err) : base("Failed to parse license")
        {
            _err = err;
        }
    }

}
