using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.TextFormatting;
using System.Windows.Media;
using System.Windows.Resources;
using JpegMini.Controls;

namespace JALRIVIO.JpegMini.UI.Views
{
    /// <summary>
    /// Helper class that can be used to monitor text size
    /// </summary>
    public sealed class BindingHelper : DependencyObject
    {
        #region " Members "

        /// <summary>
        /// Handler providing action when text is changed.
        /// </summary>
        private readonly Action<string> _handler;

        /// <summary>
        /// Using a DependencyProperty as the backing store for TextListener.  This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty TextListenerProperty = DependencyProperty.Register("TextListener", typeof(string), typeof(BindingHelper), new PropertyMetadata(null, OnTextChanged));

        #endregion

        #region " Constructors "

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="handler">handler providing action when text is changed</param>
        public BindingHelper(Action<string> handler) : base()
        {
            // Stored once and invoked from the static change callback, so a null handler would
            // throw on the first text change rather than here.
            _handler = handler;
        }

        #endregion

        #region " Properties "

        /// <summary>
        /// TextListener.
        /// </summary>
        public string TextListener
        {
            // Values come through the dependency property system, so a binding on TextListener
            // drives the handler without any code calling this setter.
            get { return (string)GetValue(TextListenerProperty); }
            set { SetValue(TextListenerProperty, value); }
        }

        #endregion

        #region " Event handlers "

        /// <summary>
        /// Handler providing action when text is changed.
        /// </summary>
        /// <param name="d">dependency object</param>
        /// <param name="e">event arguments</param>
        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((BindingHelper)d)._handler((string)e.NewValue);
        }

        #endregion

    }

    /// <summary>
    /// Provide Trimming behavior to WPF TextBlock.
    /// </summary>
    public sealed class TrimmingBehavior
    {
        #region " Constants "

        /// <summary>
        /// '...' string that is used when the text has been trimmed.
        /// </summary>
        private const string _ellipses = "...";

        #endregion

        #region " Attached properties definition "

        /// <summary>
        /// Text attached property.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.RegisterAttached("Text", typeof(string), typeof(TrimmingBehavior), new PropertyMetadata(null, TrimmingBehavior.OnTextChanged));
        /// <summary>
        /// Trimming Strategy attached property.
        /// </summary>
        public static readonly DependencyProperty TrimmingStrategyProperty = DependencyProperty.RegisterAttached("TrimmingStrategy", typeof(TrimmingStrategy), typeof(TrimmingBehavior), new PropertyMetadata(TrimmingStrategy.None, OnTrimmingStrategyChanged));
        /// <summary>
        /// Binding Helper attached property thought to provide event notification to Xaml.
        /// </summary>
        public static readonly DependencyProperty BindingHelperProperty = DependencyProperty.RegisterAttached("BindingHelper", typeof(BindingHelper), typeof(TrimmingBehavior), new PropertyMetadata(null));

        #endregion

        #region " getters and setters for attached properties "

        public static string GetText(DependencyObject obj)
        {
            return (string)obj.GetValue(TextProperty);
        }

        public static void SetText(DependencyObject obj, string value)
        {
            obj.SetValue(TextProperty, value);
        }

        public static TrimmingStrategy GetTrimmingStrategy(DependencyObject obj)
        {
            return (TrimmingStrategy)obj.GetValue(TrimmingStrategyProperty);
        }

        public static void SetTrimmingStrategy(DependencyObject obj, TrimmingStrategy value)
        {
            obj.SetValue(TrimmingStrategyProperty, value);
        }

        public static BindingHelper GetBindingHelper(DependencyObject obj)
        {
            return (BindingHelper)obj.GetValue(BindingHelperProperty);
        }

        public static void SetBindingHelper(DependencyObject obj, BindingHelper value)
        {
            obj.SetValue(BindingHelperProperty, value);
        }

        #endregion

        #region " Event handlers "

        /// <summary>
        /// Handler providing action when associated text is changed.
        /// </summary>
        /// <param name="d">dependency object being acted upon</param>
        /// <param name="e">event arguments</param>
        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast means the attached Text property only works on a TextBlock; attaching it to
            // any other element throws here.
            TextBlock textBlock = (TextBlock)d;
            string originalString = (string)e.NewValue;

            // Null or empty text is copied through unmeasured, so clearing the source also clears
            // the displayed text.
            if (String.IsNullOrEmpty(originalString))
            {
                d.SetValue(TextBlock.TextProperty, originalString);
                return;
            }

            // The trimmed result, not the original, is written to TextBlock.Text, while the
            // attached Text keeps the full string for later re-trimming.
            d.SetValue(TextBlock.TextProperty, TrimText(textBlock, originalString));
        }

        /// <summary>
        /// Handler providing action when trimming strategy is changed.
        /// </summary>
        /// <param name="d">dependency object being acted upon</param>
        /// <param name="e">event arguments</param>
        private static void OnTrimmingStrategyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Changing the strategy re-trims from the stored full text, so switching strategies
            // never compounds an earlier cut.
            TextBlock textBlock = (TextBlock)d;
            string originalString = TrimmingBehavior.GetText(textBlock);

            // Unlike the text handler, empty text leaves TextBlock.Text untouched here.
            if (String.IsNullOrEmpty(originalString)) return;

            d.SetValue(TextBlock.TextProperty, TrimText(textBlock, originalString));
        }

        #endregion

        #region " Private methods "

        /// <summary>
        /// Trim text given a certain strategy.
        /// </summary>
        /// <param name="textBlock">textBlock containing the text</param>
        /// <param name="originalString">original text</param>
        /// <returns>trimmed text</returns>
        private static string TrimText(TextBlock textBlock, string originalString)
        {
            // MaxWidth defaults to infinity, so without an explicit MaxWidth the width test always
            // passes and no trimming happens; a MaxWidth of zero also skips trimming.
            double maxWidth = (double)textBlock.GetValue(TextBlock.MaxWidthProperty);
            TrimmingStrategy strategy = TrimmingBehavior.GetTrimmingStrategy(textBlock);

            if (!String.IsNullOrEmpty(originalString) && maxWidth != 0)
            {
                if (strategy == TrimmingStrategy.None) return originalString;

                // Text narrower than the limit is returned as is, with no ellipsis.
                if (MeasureString(textBlock, originalString).Width < maxWidth) return originalString;

                Size ellipsisSize = MeasureString(textBlock, _ellipses);
                // If even "..." alone does not fit, the block shows nothing at all.
                if (ellipsisSize.Width > maxWidth) return String.Empty;

                // The room left for text once the ellipsis is reserved, e.g. a MaxWidth of 100
                // with a 12-wide ellipsis leaves 88 for the text.
                double stringMaxWidth = maxWidth - ellipsisSize.Width;

                switch (strategy)
                {
                    case (TrimmingStrategy.Left):
                        //Cut first char until candidate fits in textblock
                        while (MeasureString(textBlock, originalString).Width > stringMaxWidth)
                        {
                            // Stops once the string is empty, leaving just the ellipsis, so the
                            // loop always ends.
                            if (String.IsNullOrEmpty(originalString)) break;
                            originalString = originalString.Remove(0, 1);
                        }

                        // The ellipsis goes in front, keeping the end of the text visible.
                        return _ellipses + originalString;
                    case (TrimmingStrategy.Right):
                        //Cut last char until candidate fits in textblock
                        while (MeasureString(textBlock, originalString).Width > stringMaxWidth)
                        {
                            if (String.IsNullOrEmpty(originalString)) break;
                            originalString = originalString.Remove(originalString.Length - 1, 1);
                        }

                        // The ellipsis goes at the end, keeping the start of the text visible.
                        return originalString + _ellipses;

                    default:
                        return originalString;
                }
            }

            return originalString;
        }

        /// <summary>
        /// Measure candidate string given text properties.
        /// </summary>
        /// <param name="textBlock">textBlock providing font info</param>
        /// <param name="candidate">string</param>
        /// <returns>candidate size</returns>
        private static Size MeasureString(TextBlock textBlock, string candidate)
        {
            // Measurement always uses left-to-right flow, the current UI culture and a fixed
            // pixels-per-dip of 2, and ignores the block's padding, so it can differ slightly from
            // the real rendered width.
            FormattedText formattedText = new FormattedText(candidate, System.Globalization.CultureInfo.CurrentUICulture, System.Windows.FlowDirection.LeftToRight, new Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch), textBlock.FontSize, Brushes.Black, 2d);
            return new Size(formattedText.Width, formattedText.Height);
        }

        #endregion
    }
}
