/*
 * Chooses a pen line cap from a progress value and a requested cap. The requested cap is used only
 * when the progress is a double above zero; otherwise the result is Flat. Converting back throws.
 */
using System;
using System.Windows.Data;

namespace JALRIVIO.JpegMini.UI.Controls.CircularProgressBar
{
    public sealed class StrokeLineCapConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var val = values[0];
            if (val is double)
            {
                var percentage = (double)val;
                // Zero, negative or non-double progress falls through to Flat, so 0 gives Flat
                // while 0.5 returns the second value cast to PenLineCap.
                if (percentage > 0)
                {
                    return (System.Windows.Media.PenLineCap)values[1];
                }
            }

            return System.Windows.Media.PenLineCap.Flat;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
