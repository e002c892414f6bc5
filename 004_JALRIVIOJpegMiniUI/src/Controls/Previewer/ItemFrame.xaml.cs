/*
 * Pairs a WPF user control that shows one preview item with a view model holding its image,
 * animation storyboards, corner radius and video playback state. A mouse press on the control's
 * stop element runs the skip callback, at most once while the stop button stays enabled. Setting
 * IsVideo shows the video settings and squares the corners. Progress reaching 100, or a stop
 * press, disables the stop button, and that in turn collapses the video settings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Input;
using JALRIVIO.JpegMini.UI.ViewModels.Trial;
using System.Windows.Media.Imaging;

namespace JALRIVIO.JpegMini.UI.Controls.Previewer
{
	/// <summary>
	/// Interaction logic for ItemFrame.xaml
	/// </summary>
	public sealed partial class ItemFrame : UserControl
	{		
		public ItemFrame()
		{
			this.InitializeComponent();
        }

        /// <summary>
        /// The flag is cleared before SkipVideoAction is invoked, so repeated presses do nothing
        /// until StopButtonEnabled is set back to true; with no callback assigned, a press still
        /// disables the button.
        /// </summary>
        private void cpb_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!ItemFrameViewModel.StopButtonEnabled)
                return;

            ItemFrameViewModel.StopButtonEnabled = false;

            var cb = ItemFrameViewModel.SkipVideoAction;
            if (cb != null)
                cb();
        }
	}

    /// <summary>
    /// Every setter raises PropertyChanged under its own property name so bindings refresh; the
    /// setters with an equality guard stay silent when the value is unchanged.
    /// </summary>
    internal sealed class ItemFrameViewModel : ViewModelBase
	{
        private BitmapSource _content;
        private Storyboard _fadeoutAnimation;
        private Storyboard _lightAnimation;
        private Storyboard _slideAnimation;
        private Visibility _videoSettingsVisibility = Visibility.Collapsed;
        private bool _stopButtonEnabled = true;
        private const int DefaultCornerRadius = 10;
        private const int NoBorder = 0;
        /// <summary>
        /// Starts at the rounded default because IsVideo starts false; IsVideo later switches it
        /// between 10 and 0.
        /// </summary>
        private int _cornerRadius = DefaultCornerRadius;
        private bool _isVideo;
        private double _progressValue;
        private string _progressTimeValue;

        public Action SkipVideoAction { get; set; }

        public int CornerRadius
        {
            get { return _cornerRadius; }
            set
            {
                _cornerRadius = value;
                OnPropertyChanged("CornerRadius");
            }
        }

        public bool StopButtonEnabled
        {
            get { return _stopButtonEnabled; }
            set
            {
                // Because of the guard, only a real true-to-false change collapses the video
                // settings; setting true leaves their visibility as it is.
                if (_stopButtonEnabled.Equals(value))
                    return;

                _stopButtonEnabled = value;
                if (_stopButtonEnabled == false)
                    VideoSettingsVisibility = Visibility.Collapsed;
                OnPropertyChanged("StopButtonEnabled");
            }
        }

        public BitmapSource Content
        {
            get { return _content; }
            set
            {
                _content = value;
                OnPropertyChanged("Content");
            }
        }

        public Visibility VideoSettingsVisibility
        {
            get { return _videoSettingsVisibility; }
            set
            {
                if (_videoSettingsVisibility.Equals(value))
                    return;

                _videoSettingsVisibility = value;
                OnPropertyChanged("VideoSettingsVisibility");
            }
        }

        public double ProgressValue
        {
            get { return _progressValue; }
            set
            {
                // Stored without a guard, so each assignment notifies bindings even when the value
                // repeats; for example 99.5 leaves the stop button alone, while 100 or 100.2 turns
                // it off.
                _progressValue = value;
                // A value of 100 or more disables the stop button and hides the video settings;
                // only the next video's start enables it again, so a stopped video stays stopped.
                if (_progressValue >= 100)
                    StopButtonEnabled = false;
                OnPropertyChanged("ProgressValue");
            }
        }

        public string ProgressTimeValue
        {
            get { return _progressTimeValue; }
            set
            {
                _progressTimeValue = value;
                OnPropertyChanged("ProgressTimeValue");
            }
        }

        public bool IsVideo
        {
            get { return _isVideo; }
            set
            {
                if (_isVideo.Equals(value))
                    return;

                _isVideo = value;
                // Both values follow from the new flag: true gives Visible and radius 0, false
                // gives Collapsed and radius 10. Becoming a video shows the settings whatever
                // StopButtonEnabled is. These setters raise their own notifications before
                // IsVideo's.
                VideoSettingsVisibility = IsVideo ? Visibility.Visible : Visibility.Collapsed;
                CornerRadius = IsVideo ? NoBorder : DefaultCornerRadius;
                OnPropertyChanged("IsVideo");
            }
        }

        /// <summary>
        /// The storyboards are only stored and announced here; nothing in this class starts or
        /// stops them.
        /// </summary>
        public Storyboard FadeoutAnimation
        {
            get { return _fadeoutAnimation; }
            set
            {
                _fadeoutAnimation = value;
                OnPropertyChanged("FadeoutAnimation");
            }
        }

        public Storyboard LightAnimation
        {
            get { return _lightAnimation; }
            set
            {
                _lightAnimation = value;
                OnPropertyChanged("LightAnimation");
            }
        }

        public Storyboard SlideAnimation
        {
            get { return _slideAnimation; }
            set
            {
                _slideAnimation = value;
                OnPropertyChanged("SlideAnimation");
            }
        }
	};
}
