/*
 * Builds a square Size whose width and height both equal the radius minus half the stroke, the
 * same shrunken radius AngleToPointConverter uses. Both values must be doubles, and converting
 * back throws.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace JALRIVIO.JpegMini.UI.Controls.CircularProgressBar
{
    public sealed class RadiusToSizeConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var radius = (double)values[0];
            var strokeThickness = (double)values[1];

            // Radius 50 and stroke 10 give (45, 45). A stroke more than twice the radius makes a
            // negative side, which Size rejects.
            return new Size(radius - strokeThickness / 2, radius - strokeThickness / 2);
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
