/*
 * Returns true when running inside a XAML designer, judged by the design-mode property of a newly
 * created DependencyObject.
 */
using System.ComponentModel;
using System.Windows;

namespace JALRIVIO.JpegMini.UI.Utils
{
    public static class DesignTimeHelper
    {
        public static bool IsInDesignTime()
        {
            return DesignerProperties.GetIsInDesignMode(new DependencyObject());
        }
    }
}
