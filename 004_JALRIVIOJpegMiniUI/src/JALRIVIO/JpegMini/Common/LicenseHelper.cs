using System.IO;
using System.Text.RegularExpressions;

namespace JALRIVIO.JPEGMini.Common
{
    /// <summary>
    /// Tells the kinds of activation code apart and finds the receipt of an old (V2) licence.
    /// </summary>
    public static class LicenseHelper
    {
        private const string V2ReceiptFileName = "JPEGmini.receipt";

        /// <summary>
        /// A current (V3) code is 16 letters or digits, a V2 code 20; either may be written in groups (4 of 4, 4 of 5)
        /// joined by '-'.
        /// </summary>
        private static readonly Regex V3Code = new Regex("^[A-Z0-9]{4}(-?[A-Z0-9]{4}){3}$");
        private static readonly Regex V2Code = new Regex("^[A-Z0-9]{5}(-?[A-Z0-9]{5}){3}$");

        public enum LicenseType
        {
            NonOfThem,
            V2License,
            V3License
        }

        private static string V2ReceiptPath
        {
            get { return Path.Combine(YL_ActivationManager.DefaultFolder, V2ReceiptFileName); }
        }

        public static LicenseType GetInputKeyType(string code)
        {
            if (string.IsNullOrEmpty(code))
                return LicenseType.NonOfThem;
            if (V3Code.IsMatch(code))
                return LicenseType.V3License;
            return V2Code.IsMatch(code) ? LicenseType.V2License : LicenseType.NonOfThem;
        }

        public static bool IsV2FileExists()
        {
            return File.Exists(V2ReceiptPath);
        }

        public static string GetV2ReceiptFromFile()
        {
            return IsV2FileExists() ? File.ReadAllText(V2ReceiptPath) : null;
        }
    }
}
