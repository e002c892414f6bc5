/*
 * Shows a Value written as three digits, a dot and two digits. Each of the five digit slots is
 * drawn through its own Animator, and a dot image and thin separator images are painted at fixed
 * offsets around them. A Value change sends each digit to its slot's SetIndex. A 16 ms
 * DispatcherTimer, about 60 ticks a second, invalidates the visual while any slot is rolling, so
 * each render moves the rolls one frame. In design time no slots or timer are set up, so only the
 * fixed images are drawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using JALRIVIO.JpegMini.UI.Utils;

namespace JALRIVIO.JpegMini.UI.Controls.RollingCounter
{
    public sealed class RollingCounter : Control
    {
        #region Properties

        public static readonly DependencyProperty ValueImagesProperty;
        public static readonly DependencyProperty UnitsImagesProperty;
        public static readonly DependencyProperty ImageDotProperty;
        public static readonly DependencyProperty SeporatorImageProperty;
        public static readonly DependencyProperty ValueProperty;
        public static readonly DependencyProperty UnitsProperty;
        public static readonly DependencyProperty AnimationStepProperty;

        /// <summary>
        /// Holds the five digit slots in left-to-right order; AnimateValueChange addresses them
        /// directly as 0 to 4.
        /// </summary>
        private readonly List<Animator> _animators = new List<Animator>(6);
        private readonly DispatcherTimer _timer = new DispatcherTimer();

        #endregion

        public RollingCounter()
        {
            // Returning here leaves the animator list empty, and AnimateValueChange checks for
            // that before indexing it.
            if (DesignTimeHelper.IsInDesignTime())
                return;

            ClipToBounds = true;

            BuildAnimators();

            //animation timer
            _timer.Interval = TimeSpan.FromMilliseconds(16.0); // refresh rate 
            _timer.Tick += OnTimerTick;
            // Once started, the timer keeps ticking, but a tick with no rolling slot requests no
            // render.
            _timer.Start();
        }

        public List<ImageSource> UnitsImages
        {
            get { return (List<ImageSource>)GetValue(UnitsImagesProperty); }
            set { SetValue(UnitsImagesProperty, value); }
        }

        public ImageSource ImageDot
        {
            get { return (ImageSource)GetValue(ImageDotProperty); }
            set { SetValue(ImageDotProperty, value); }
        }

        public ImageSource SeporatorImage
        {
            get { return (ImageSource)GetValue(SeporatorImageProperty); }
            set { SetValue(SeporatorImageProperty, value); }
        }

        public String Value
        {
            get { return (String)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public Units Units
        {
            get { return (Units)GetValue(UnitsProperty); }
            set { SetValue(UnitsProperty, value); }
        }

        private static void OnValueChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var rollingCounter = (RollingCounter)d;
            rollingCounter.AnimateValueChange();
        }

        private static void OnUnitsChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Read once, when BuildAnimators copies it into each Animator, so later changes to this
        /// property do not alter the rolls.
        /// </summary>
        public int AnimationStep
        {
            get { return (int)GetValue(AnimationStepProperty); }
            set { SetValue(AnimationStepProperty, value); }
        }

        private void AnimateValueChange()
        {
            if (_animators.Count <= 0)
                return;

            // Characters 0, 1, 2, 4 and 5 are the digits and character 3 is skipped as the dot, so
            // "123.45" sends 1, 2, 3, 4 and 5 to the slots. A null or empty Value counts as
            // "000.00". A shorter string throws ArgumentOutOfRangeException, and a non-digit
            // character throws FormatException from Int32.Parse.
            var value = (!string.IsNullOrEmpty(Value) ? Value : "000.00");
            _animators[0].SetIndex(Int32.Parse(value.Substring(0, 1)));
            _animators[1].SetIndex(Int32.Parse(value.Substring(1, 1)));
            _animators[2].SetIndex(Int32.Parse(value.Substring(2, 1)));
            _animators[3].SetIndex(Int32.Parse(value.Substring(4, 1)));
            _animators[4].SetIndex(Int32.Parse(value.Substring(5, 1)));
        }

        static RollingCounter()
        {
            ValueImagesProperty = DependencyProperty.Register("ValueImages", typeof(List<ImageSource>),
                                                              typeof(RollingCounter),
                                                              new PropertyMetadata(new List<ImageSource>()));

            UnitsImagesProperty = DependencyProperty.Register("UnitsImages", typeof(List<ImageSource>),
                                                              typeof(RollingCounter),
                                                              new PropertyMetadata(new List<ImageSource>()));

            ImageDotProperty = DependencyProperty.Register("ImageDot", typeof(ImageSource),
                                                           typeof(RollingCounter), new PropertyMetadata(null));

            SeporatorImageProperty = DependencyProperty.Register("SeporatorImage", typeof(ImageSource),
                                                                 typeof(RollingCounter), new PropertyMetadata(null));

            // The callback runs only on a change away from this default, which matches the slots'
            // starting index of 0.
            ValueProperty = DependencyProperty.Register("Value", typeof(String), typeof(RollingCounter),
                                                        new PropertyMetadata("000.00", OnValueChangedCallback));

            UnitsProperty = DependencyProperty.Register("Units", typeof(Units), typeof(RollingCounter),
                                                        new PropertyMetadata(OnUnitsChangedCallback));

            // Ten pixels per frame against 40-pixel-high slots gives four frames per digit step.
            AnimationStepProperty = DependencyProperty.Register("AnimationStep", typeof(int), typeof(RollingCounter),
                                                                new PropertyMetadata(10));

        }

        private void BuildAnimators()
        {
            // The images are loaded in order, so list index i holds resource i.png, which lets a
            // parsed digit serve directly as an index.
            String uriFormat = "pack://application:,,,/Resources/numbers/{0}.png";

            //build numbers list
            var numbers = new List<ImageSource>();
            for (var i = 0; i < 10; i++)
                numbers.Add(new BitmapImage(new Uri(String.Format(uriFormat, i))));

            //000.00
            _animators.Add(new Animator(numbers, new Rect(0, 0, 35, 40), AnimationStep));
            // All five slots share one image list. Slots start 27 pixels apart but are 35 wide, so
            // neighbours overlap. The fourth slot starts at 94 rather than 81, which leaves a
            // 13-pixel place at 81 for the dot image.
            _animators.Add(new Animator(numbers, new Rect(27, 0, 35, 40), AnimationStep));
            _animators.Add(new Animator(numbers, new Rect(54, 0, 35, 40), AnimationStep));
            _animators.Add(new Animator(numbers, new Rect(94, 0, 35, 40), AnimationStep));
            _animators.Add(new Animator(numbers, new Rect(121, 0, 35, 40), AnimationStep));
        }

        /// <summary>
        /// Digits are drawn first, so the dot and separators painted afterwards lie on top of them;
        /// ClipToBounds keeps images that roll past the control's edges from showing outside it.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            //digits
            foreach (var animator in _animators)
                animator.RenderFrame(drawingContext);

            //seporator
            drawingContext.DrawImage(ImageDot, new Rect(81, 0, 13, Height));
            drawingContext.DrawImage(SeporatorImage, new Rect(27, 0, 1, Height));
            drawingContext.DrawImage(SeporatorImage, new Rect(54, 0, 1, Height));
            drawingContext.DrawImage(SeporatorImage, new Rect(81, 0, 1, Height));
            drawingContext.DrawImage(SeporatorImage, new Rect(94, 0, 1, Height));
            drawingContext.DrawImage(SeporatorImage, new Rect(121, 0, 1, Height));
            drawingContext.DrawImage(SeporatorImage, new Rect(148, 0, 1, Height));
        }

        /// <summary>
        /// A slot that finishes its roll clears IsAnimating during the render, so redraws stop on
        /// the tick after its last frame.
        /// </summary>
        private void OnTimerTick(object sender, EventArgs e)
        {
            //render only if its needed        
            if (_animators.Any(animator => animator.IsAnimating))
                InvalidateVisual();
        }
    }
}
