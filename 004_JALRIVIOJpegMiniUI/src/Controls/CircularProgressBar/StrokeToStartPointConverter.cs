using System;
using System.Windows;
using System.Windows.Data;

namespace JALRIVIO.JpegMini.UI.Controls.CircularProgressBar
{
    public sealed class StrokeToStartPointConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        /// <summary>
        /// Returns (radius, stroke / 2), the top of the arc's circle. For example, radius 50 and
        /// stroke 10 give (50, 5). Both values must be doubles.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var radius = (double)values[0];
            var strokeThickness = (double)values[1];

            return new Point(radius, strokeThickness / 2);
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
