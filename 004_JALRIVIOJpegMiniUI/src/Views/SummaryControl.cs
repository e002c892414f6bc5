/*
 * User control for the processing summary. It fades in over half a second when
 * SummaryControlVisibility becomes Visible and fades out over a quarter second for any other
 * value. Only opacity is animated; this code never sets the control's real Visibility. Its view
 * model is created in the constructor. A button opens a modal details window filled with the photo
 * manager's preprocessed images.
 */
namespace JALRIVIO.JpegMini.UI.Views
{
    using JALRIVIO.JpegMini.UI.Utils;
    using JALRIVIO.JpegMini.UI.ViewModels;
    using JALRIVIO.JpegMini.UI.ViewModels.Summary;
    using JALRIVIO.JpegMini.UI.Views.Summary;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using JALRIVIO.JpegMini.Common;
    using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;

    public sealed partial class SummaryControl : UserControl
    {
        /// <summary>
        /// The default is Visible, so the first change that fires the callback is to Hidden or
        /// Collapsed.
        /// </summary>
        public static DependencyProperty SummaryControlVisibilityProperty =
            DependencyProperty.Register("SummaryControlVisibility", typeof(Visibility), typeof(SummaryControl),
            new PropertyMetadata(Visibility.Visible, OnSummaryControlVisibilityChanged));


        /// <summary>
        /// Hidden and Collapsed both take the fade-out branch. HoldEnd keeps the final opacity
        /// after the animation ends, so it masks local Opacity values until another animation
        /// replaces it.
        /// </summary>
        private static void OnSummaryControlVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var newVal = (Visibility)e.NewValue;
            if (newVal == Visibility.Visible)
            {
                DoubleAnimation anim = new DoubleAnimation
                {
                    To = 1,
                    Duration = TimeSpan.Parse("0:0:0.5"),
                    FillBehavior = FillBehavior.HoldEnd
                };

                (d as FrameworkElement)?.BeginAnimation(UIElement.OpacityProperty, anim);
            }
            else
            {
                // Animate the UserControl opacity to 0% in 0.25 seconds and ends at a value of 0   
                var anim = new DoubleAnimation
                {
                    To = 0,
                    Duration = TimeSpan.Parse("0:0:0.25"),
                    FillBehavior = FillBehavior.HoldEnd
                };
                // Apply the animation to the UserControl Opacity DependencyProperty
                if (d is FrameworkElement vPanel)
                {
                    vPanel.BeginAnimation(UIElement.OpacityProperty, anim);
                }
            }
        }

        public Visibility SummaryControlVisibility
        {
            get => (Visibility)GetValue(SummaryControlVisibilityProperty);
            set => SetValue(SummaryControlVisibilityProperty, value);
        }

        public SummaryControl()
        {
            InitializeComponent();
            DataContext = new SummaryControlViewModel();
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            var win = new SummaryDetailsWindow
            {
                Owner = App.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };

            // Fills the details window, sends an analytics event, then blocks in ShowDialog until
            // the window closes.
            win.DetailsWindowViewModel.Init(ManageObjectFactory.Resolve<IPhotoManager>().PreprocessedImages);
            GA4ReportHelper.Current.ReportEvents(GA4Parameters.EventType.skip_log_viewed);
            win.ShowDialog();
        }
    }
}
