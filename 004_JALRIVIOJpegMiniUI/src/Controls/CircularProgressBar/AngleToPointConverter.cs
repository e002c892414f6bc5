/*
 * Finds the point at a given angle on a circle, with the angle measured clockwise from the top.
 * The circle sits in a square whose side is twice the radius, and its radius is pulled in by half
 * the stroke so the stroke stays inside that square. The values arrive as angle, radius and
 * stroke, all doubles, and converting back throws.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace JALRIVIO.JpegMini.UI.Controls.CircularProgressBar
{
    public sealed class AngleToPointConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var angle = (double)values[0];
            double radius = (double)values[1];
            double strokeThickness = (double)values[2];

            double radians = angle * Math.PI / 180;

            // For example, angle 90, radius 50 and stroke 10 give an effective radius of 45 and
            // the point (45·1+50, −45·0+50) = (95, 50). Angle 0 gives (50, 5).
            double x = Math.Sin(radians) * (radius - strokeThickness / 2) + radius;
            double y = -Math.Cos(radians) * (radius - strokeThickness / 2) + radius;

            return new Point(x, y);
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
