/*
 * Switches the mini-mode top panel between a gauge page and a video page using a slide-left
 * storyboard. The view model receives this panel so it can call SlideLeft. Each request is queued
 * on the dispatcher, and a request for the page already shown is ignored. Otherwise the code swaps
 * visibility, aims the storyboard's first child at the outgoing presenter and its second at the
 * incoming one, then starts it. On completion the outgoing presenter's offset is reset and the
 * incoming presenter becomes current.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.MiniMode.TopPanel;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.MiniMode.TopPanel
{
    /// <summary>
    /// Interaction logic for MiniModeDisplayPanel.xaml
    /// </summary>
    public sealed partial class MiniModeDisplayPanel : UserControl
    {
        private System.Windows.Media.Animation.Storyboard slideLeft;
        private ContentControl currentPresenter;
        private ContentControl newPresenter;

	    /// <summary>
	    /// Holds the page most recently requested; it changes before the animation runs, not when
	    /// the animation finishes.
	    /// </summary>
	    public PageType _currentDisplayType;

	    public enum PageType
	    {
		    Gauge, Video
	    }

        public MiniModeDisplayPanel()
        {
            InitializeComponent();

            ViewModel.DisplayPanel = this;
            slideLeft = Resources["SlideLeft"] as System.Windows.Media.Animation.Storyboard;
            // The gauge is the page shown first, so the first slide animates it out.
            currentPresenter = GaugePresenter;

            //default types
            _currentDisplayType = PageType.Gauge;//default is the Gauge.
        }

        public void SlideLeft(PageType type)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(
            () =>
            {
                switch (type)
                {
                    case PageType.Video:
                        if (_currentDisplayType == PageType.Video)
                            return;
                        _currentDisplayType = PageType.Video;
                        VideoPresenter.Visibility = Visibility.Visible;
                        GaugePresenter.Visibility = Visibility.Collapsed;
                        newPresenter = VideoPresenter;
                        break;
                    case PageType.Gauge:
                        if (_currentDisplayType == PageType.Gauge)
                            return;
                        _currentDisplayType = PageType.Gauge;
                        newPresenter = GaugePresenter;
                        GaugePresenter.Visibility = Visibility.Visible;
                        VideoPresenter.Visibility = Visibility.Collapsed;
                        break;
                }
                // SkipToFill ends any running slide first, so a quick second switch starts from
                // final positions.
                slideLeft.SkipToFill();
                System.Windows.Media.Animation.Storyboard.SetTarget(slideLeft.Children[0], currentPresenter);
                System.Windows.Media.Animation.Storyboard.SetTarget(slideLeft.Children[1], newPresenter);
                slideLeft.Begin();
            }
            ));
        }

        private void SlideLeft_Completed(object sender, EventArgs e)
        {
            // currentPresenter is still the outgoing page here, so the gauge is raised above the
            // video only after sliding from video to gauge.
            Panel.SetZIndex(GaugePresenter, currentPresenter == VideoPresenter ? 1 : 0);
            (currentPresenter.RenderTransform as System.Windows.Media.TranslateTransform).X = 0;
            currentPresenter = newPresenter;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The current type already starts as Gauge, so on load this call returns early without
            // animating.
            SlideLeft(PageType.Gauge);
        }
    }
}
