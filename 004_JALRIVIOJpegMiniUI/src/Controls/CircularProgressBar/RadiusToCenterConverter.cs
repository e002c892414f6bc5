/*
 * Turns a radius into the point (radius, radius), the centre of a circle drawn in a square whose
 * top-left corner is the origin. For example, 50 gives (50, 50). The value must be a double, and
 * converting back throws.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace JALRIVIO.JpegMini.UI.Controls.CircularProgressBar
{
    public sealed class RadiusToCenterConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var radius = (double)value;
            return new Point(radius, radius);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
