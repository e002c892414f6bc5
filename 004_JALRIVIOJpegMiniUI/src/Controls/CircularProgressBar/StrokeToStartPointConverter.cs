using System;
using System.Windows;
using System.Windows.Data;

namespace JALRIVIO.JpegMini.UI.Controls.CircularProgressBar
{
    public sealed class StrokeToStartPointConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        /// <summary>
        /// Returns (stroke, radius / 2). For example, stroke 10 and radius 50 give (10, 25). Both
        /// values must be doubles.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var strokeTreshold = (double)values[0];
            var radius = (double)values[1];

            return new Point(strokeTreshold, radius / 2);
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
