/*
 * Holds a window that only loads its markup, plus an attached ForegroundBrush property. Setting
 * that property on an element pushes the brush onto the TextBlock that the element shows.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace JALRIVIO.JpegMini.UI.Views
{
    /// <summary>
    /// Interaction logic for ActivatingView.xaml
    /// </summary>
    public sealed partial class ActivatingView : Window
    {
        public ActivatingView()
        {
            InitializeComponent();
        }

    }

    public sealed class AttachedPropertyHelper
    {
        public static readonly DependencyProperty ForegroundBrushProperty = DependencyProperty.RegisterAttached("ForegroundBrush", typeof(Brush), typeof(AttachedPropertyHelper), new PropertyMetadata(null, PropertyChangedCallback));

        public static Brush GetForegroundBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(ForegroundBrushProperty);
        }

        public static void SetForegroundBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(ForegroundBrushProperty, value);
        }

        /// <summary>
        /// Assumes the owner is a ContentPresenter whose Content is a TextBlock, or a cast throws.
        /// The default is null, so nothing runs until a brush is first set.
        /// </summary>
        private static void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TextBlock)((ContentPresenter)d).Content).Foreground = (Brush)e.NewValue;

        }
    }
}
