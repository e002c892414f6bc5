namespace JALRIVIO.JPEGMini.Common.YarlsLicense
{
    public static class YL_Defines
    {
        /// <summary>
        /// The answer to a licence operation; the names are the licence server's answers.
        /// </summary>
        public enum ResultCode
        {
            OK,
            BAD_KEY,
            LICENSE_EXPIRED,
            LICENSE_NOT_VALID_FOR_THIS_VERSION,
            PRODUCT_ID_MISMATCH,
            NO_LICENSE,
            BINDING_QUOTA_MAXED,
            NO_CONNECTION,
            SERVER_ERROR,
            INVALID_LICENSE,
            LICENSE_NOT_BOUND,
            LICENSE_EMPTY
        }
    }
}
