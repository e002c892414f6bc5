namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.MainWindow.Elements
{
    /// <summary>
    /// Interaction logic for TaskPanel.xaml
    /// </summary>
    public sealed partial class TaskPanel
    {
        /// <summary>
        /// Creates the task panel from XAML.
        /// </summary>
        public TaskPanel()
        {
            this.InitializeComponent();
        }
    }
}
