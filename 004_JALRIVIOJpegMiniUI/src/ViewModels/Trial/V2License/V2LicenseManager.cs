using System.Text.RegularExpressions;

namespace JALRIVIO.JpegMini.UI.ViewModels.Trial.V2License
{
    /// <summary>
    /// Turns an old (V2) activation code into the key the licence server knows it by.
    /// </summary>
    public static class V2LicenseManager
    {
        public const string V2KeyPrefix = "V2-";
        private static readonly Regex V2Code = new Regex("[A-Z0-9]{5}(-?[A-Z0-9]{5}){3}", RegexOptions.IgnoreCase);

        public static string ConvertToYarls(string v2Code)
        {
            return V2KeyPrefix + v2Code.Replace("-", string.Empty).ToUpperInvariant();
        }

        /// <summary>
        /// The key of the V2 code written in an old licence receipt; null when the receipt holds none.
        /// </summary>
        public static string ConvertToYarlsFromFile(string receipt)
        {
            var match = V2Code.Match(receipt ?? string.Empty);
            return match.Success ? ConvertToYarls(match.Value) : null;
        }
    }
}
