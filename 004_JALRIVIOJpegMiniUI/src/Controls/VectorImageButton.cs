/*
 * Extends Button with two DrawingBrush dependency properties, NormalSource and PressedSource, for
 * a control template to bind to; the class itself draws nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace JALRIVIO.JpegMini.UI.Controls
{
    public sealed class VectorImageButton : Button
    {
        #region Properties

        public static readonly DependencyProperty NormalSourceProperty;
        public static readonly DependencyProperty PressedSourceProperty;

        #endregion

        // Static Constructors
        static VectorImageButton()
        {
            // Registered without metadata, so both default to null and have no change callbacks.
            NormalSourceProperty = DependencyProperty.Register("NormalSource", typeof(DrawingBrush),
                typeof(VectorImageButton));

            PressedSourceProperty = DependencyProperty.Register("PressedSource", typeof(DrawingBrush),
                typeof(VectorImageButton));

            // Overriding the style key makes WPF look up a default style keyed to
            // VectorImageButton instead of using Button's, so the button's look comes from that
            // style.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(VectorImageButton), new FrameworkPropertyMetadata(typeof(VectorImageButton)));
        }

        public DrawingBrush NormalSource
        {
            get { return (DrawingBrush)GetValue(NormalSourceProperty); }
            set { SetValue(NormalSourceProperty, value); }
        }

        public DrawingBrush PressedSource
        {
            get { return (DrawingBrush)GetValue(PressedSourceProperty); }
            set { SetValue(PressedSourceProperty, value); }
        }
    }
}
