namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels
{
    public sealed partial class MainWindowViewModel
    {
        /// <summary>
        /// The progress, savings and previews that the display panels bind (Processing.SavedValue,
        /// Processing.Image, ...); mini mode binds the same instance.
        /// </summary>
        public ProcessingDisplayViewModel Processing
        {
            get { return ProcessingDisplayViewModel.Current; }
        }
    }
}
