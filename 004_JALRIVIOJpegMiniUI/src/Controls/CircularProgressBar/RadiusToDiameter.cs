/*
 * Doubles a radius into a diameter, so 12.5 gives 25. The input must be a boxed double and the
 * result is a boxed double. Converting back throws.
 */
using System;
using System.Windows.Data;

namespace JALRIVIO.JpegMini.UI.Controls.CircularProgressBar
{
    public sealed class RadiusToDiameter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var radius = (double)value;
            return 2 * radius;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
