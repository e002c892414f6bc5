using System.Windows;
using System.Windows.Controls;

namespace JALRIVIO.JpegMini.UI.Controls
{
    /// <summary>
    /// Button whose look comes from the theme style keyed to this type; its content is its image.
    /// </summary>
    public sealed class ImageButton : Button
    {
        static ImageButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ImageButton), new FrameworkPropertyMetadata(typeof(ImageButton)));
        }

        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register(nameof(IsSelected), typeof(bool), typeof(ImageButton), new PropertyMetadata(false));

        /// <summary>
        /// Marks the tab button whose page is shown.
        /// </summary>
        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }
    }
}
