using System.Windows.Controls;

namespace JALRIVIO.JpegMini.UI.Views.PopUpWindows
{
    /// <summary>
    /// The overlay of the older main window when the trial quota is used up.
    /// </summary>
    public sealed partial class PhotoQuoutaExeededControl : UserControl
    {
        public PhotoQuoutaExeededControl()
        {
            InitializeComponent();
        }
    }
}
