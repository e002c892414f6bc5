/*
 * Defines a lookless ring progress control. Setting Value derives Angle through the change
 * callback, and the template draws the arc from Angle, Radius, StrokeThickness and StrokeMode. All
 * properties are dependency properties, so they can be bound and styled. The static constructor
 * ties the control to its theme style.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace JALRIVIO.JpegMini.UI.Controls.CircularProgressBar
{
    /// <summary>
    /// A ring that fills clockwise from the top as Value goes from 0 to 100. Lookless: its template
    /// (Themes/Generic.xaml) draws it from Radius, StrokeThickness, StrokeMode and Angle with the
    /// converters beside this class.
    /// </summary>
    public sealed class CircularProgressBar : Control
    {
        /// <summary>
        /// OnValueChanged is the only code that sets Angle. A value assigned to Angle directly is
        /// replaced on the next Value change.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(CircularProgressBar),
            new PropertyMetadata(0.0, OnValueChanged));

        public static readonly DependencyProperty AngleProperty = DependencyProperty.Register("Angle", typeof(double), typeof(CircularProgressBar),
            new PropertyMetadata(0.0));

        /// <summary>
        /// Defaults are a radius of 20, a thickness of 4, a middle-aligned stroke, a white stroke
        /// and a transparent fill.
        /// </summary>
        public static readonly DependencyProperty RadiusProperty = DependencyProperty.Register("Radius", typeof(double), typeof(CircularProgressBar),
            new PropertyMetadata(20.0));

        public static readonly DependencyProperty StrokeThicknessProperty = DependencyProperty.Register("StrokeThickness", typeof(double), typeof(CircularProgressBar),
            new PropertyMetadata(4.0));

        public static readonly DependencyProperty StrokeModeProperty = DependencyProperty.Register("StrokeMode", typeof(StrokeMode), typeof(CircularProgressBar),
            new PropertyMetadata(StrokeMode.Middle));

        public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register("Stroke", typeof(Brush), typeof(CircularProgressBar),
            new PropertyMetadata(Brushes.White));

        public static readonly DependencyProperty FillProperty = DependencyProperty.Register("Fill", typeof(Brush), typeof(CircularProgressBar),
            new PropertyMetadata(Brushes.Transparent));

        static CircularProgressBar()
        {
            // Without this override, the control would look up the Control base style and render
            // nothing of its own template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CircularProgressBar), new FrameworkPropertyMetadata(typeof(CircularProgressBar)));
        }

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// The arc in degrees, Value * 3.6; kept just under 360, where the arc would close on
        /// itself and draw nothing.
        /// </summary>
        public double Angle
        {
            get { return (double)GetValue(AngleProperty); }
            set { SetValue(AngleProperty, value); }
        }

        public double Radius
        {
            get { return (double)GetValue(RadiusProperty); }
            set { SetValue(RadiusProperty, value); }
        }

        public double StrokeThickness
        {
            get { return (double)GetValue(StrokeThicknessProperty); }
            set { SetValue(StrokeThicknessProperty, value); }
        }

        public StrokeMode StrokeMode
        {
            get { return (StrokeMode)GetValue(StrokeModeProperty); }
            set { SetValue(StrokeModeProperty, value); }
        }

        public Brush Stroke
        {
            get { return (Brush)GetValue(StrokeProperty); }
            set { SetValue(StrokeProperty, value); }
        }

        public Brush Fill
        {
            get { return (Brush)GetValue(FillProperty); }
            set { SetValue(FillProperty, value); }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The clamp keeps the arc in range. Value 50 gives 180 degrees, Value 120 is cut to
            // 99.99 and gives 359.964, and Value -5 gives 0.
            var value = Math.Max(0, Math.Min(99.99, (double)e.NewValue));
            ((CircularProgressBar)d).Angle = value * 3.6;
        }
    }
}
