/*
 * Declares a templated control with an object Content dependency property and two plain Storyboard
 * slots, one for a fade-out and one for a slide. The static constructor sets its default style key
 * to its own type, so its look comes from a style keyed on PictureFrame. The storyboards are not
 * dependency properties, so setting them raises no change notification and they cannot be bound.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace JALRIVIO.JpegMini.UI.Controls.Previewer
{
    public sealed class PictureFrame : Control
    {
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(PictureFrame));
        private Storyboard _fadeoutAnimation;
        private Storyboard _slideAnimation;

        static PictureFrame()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PictureFrame), new FrameworkPropertyMetadata(typeof(PictureFrame)));
        }

        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public Storyboard FadeoutAnimation
        {
            get { return _fadeoutAnimation; }
            set { _fadeoutAnimation = value; }
        }

        public Storyboard SlideAnimation
        {
            get { return _slideAnimation; }
            set { _slideAnimation = value; }
        }
    }
}
