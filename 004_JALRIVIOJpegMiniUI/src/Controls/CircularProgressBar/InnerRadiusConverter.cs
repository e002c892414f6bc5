/*
 * Gives the radius left inside a ring's stroke from a radius, a stroke thickness and a StrokeMode,
 * read in that order. The values must be a double, a double and a StrokeMode, and converting back
 * throws.
 */
using System;
using System.Windows.Data;

namespace JALRIVIO.JpegMini.UI.Controls.CircularProgressBar
{
    public sealed class InnerRadiusConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var radius = (double)values[0];
            var strokeThickness = (double)values[1];
            var strokeMode = (StrokeMode)values[2];

            // Outside keeps the full radius, Inside subtracts the whole stroke and any other mode
            // subtracts half of it, so radius 50 and stroke 10 give 50, 40 or 45.
            switch (strokeMode)
            {
                case StrokeMode.Outside:
                    return radius;
                case StrokeMode.Inside:
                    return radius - strokeThickness;
                default:
                    return radius - strokeThickness / 2;
            }
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
