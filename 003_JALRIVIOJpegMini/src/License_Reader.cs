/*
 * Wraps a native license_reader pointer: ParseLicense hands it to Module1, while Delete, or
 * Dispose through ReleaseNative, frees it with Module1.license_reader_delete and sets it to null,
 * after which IsNull reports true.
 */
using System;
using System.Runtime.InteropServices;

namespace JALRIVIO.JpegMini
{
    public unsafe class License_Reader : IDisposable
    {
        private license_reader* lr;
        
        public License_Reader()
        {
            lr = null;
        }

        public int ParseLicense()
        {
            int __ret = 0;
            __ret = Module1.license_reader_parse_license(lr);
            // Keeps this wrapper reachable until the native call returns, so it cannot be
            // collected while lr is still in use.
            GC.KeepAlive(this);
            return __ret;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsNull()
        {
            bool __ret = lr == null ? true : false;
            return __ret;
        }

        public void Delete()
        {
            if (lr != null)
            {
                Module1.license_reader_delete(lr);
                // Nulling the pointer makes a later Delete or Dispose skip the native free instead
                // of deleting the same object twice.
                lr = null;
            }
            GC.KeepAlive(this);
        }

        private void ReleaseNative()
        {
            if (lr != null)
            {
                Module1.license_reader_delete(lr);
                lr = null;
            }
            GC.KeepAlive(this);
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Only the public Dispose passes true here; with false nothing is released.
            if (disposing)
            {
                ReleaseNative();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public static int MAX_VALUE_LENGTH;
        public static int LROK;
        public static int LRBADEXPIRATION;

        static License_Reader()
        {
            MAX_VALUE_LENGTH = 512;
            LROK = 0;
            LRBADEXPIRATION = 2;
        }

    }

}
