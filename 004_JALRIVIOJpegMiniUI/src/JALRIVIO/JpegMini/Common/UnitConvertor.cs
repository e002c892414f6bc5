using System.Globalization;
using JALRIVIO.JpegMini.UI.Constants;

namespace JALRIVIO.JpegMini.Common
{
    /// <summary>
    /// Byte counts as the screens show them: three significant digits in KB, MB, GB or TB.
    /// </summary>
    public static class UnitConvertor
    {
        private const double Kilo = 1024;

        private static readonly string[] Units = { UiStringValues.ProcessingKBUnit, UiStringValues.ProcessingMBUnit, UiStringValues.ProcessingGBUnit, "TB" };

        /// <summary>
        /// For example 1288490189 gives "1.20" or, with the unit, "1.20 GB".
        /// </summary>
        public static string FormatBytes(long bytes, bool withUnit)
        {
            var value = Scale(bytes, out var unit);
            var text = value.ToString(value < 10 ? "0.00" : value < 100 ? "0.0" : "0", CultureInfo.InvariantCulture);
            return withUnit ? text + " " + Units[unit] : text;
        }

        public static string GetDimension(long bytes)
        {
            Scale(bytes, out var unit);
            return Units[unit];
        }

        /// <summary>
        /// Below one MB the unit is KB, so small savings do not show as "0.00 MB".
        /// </summary>
        private static double Scale(long bytes, out int unit)
        {
            double value = bytes / Kilo;
            unit = 0;
            while (value >= Kilo && unit < Units.Length - 1)
            {
                value /= Kilo;
                unit++;
            }

            return value;
        }
    }
}
