using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;
using JALRIVIO.JpegMini.UI.Versions.Version4.Views.MiniMode.TopPanel;
using JALRIVIO.JpegMini.UI.ViewModels.Trial;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.MiniMode.TopPanel
{
    /// <summary>
    /// The top of mini mode slides to the video page while a video is transcoded and back to the
    /// gauge when it ends.
    /// </summary>
    internal sealed class MiniModeDisplayPanelViewModel : ViewModelBase
    {
        private MiniModeDisplayPanel _displayPanel;

        public ProcessingDisplayViewModel Processing
        {
            get { return ProcessingDisplayViewModel.Current; }
        }

        public MiniModeDisplayPanel DisplayPanel
        {
            get { return _displayPanel; }
            set
            {
                if (_displayPanel == null)
                    MainManager.PhotoManager.VideoStateChanged += OnVideoStateChanged;
                _displayPanel = value;
            }
        }

        private void OnVideoStateChanged(bool isVideo)
        {
            // SlideLeft moves to the UI thread itself.
            _displayPanel.SlideLeft(isVideo ? MiniModeDisplayPanel.PageType.Video : MiniModeDisplayPanel.PageType.Gauge);
        }
    }
}
