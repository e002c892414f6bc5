/*
 * Holds the three destination choices as two flags and a folder path. SaveAsNewFiles off means
 * replace the originals; on with ExportToOriginalFolder means write beside them; on without it
 * means use OutputFolder. OptimizeOriginals is the inverse view of SaveAsNewFiles, for a second
 * radio button. Subclasses copy the values in and out of the preferences with LoadDestination and
 * SaveDestination, and the setters notify only real changes.
 */
using System.Windows.Input;
using JALRIVIO.JPEGMini.Common.Entities;
using JALRIVIO.JpegMini.UI.Commands;
using JALRIVIO.JpegMini.UI.ViewModels.Trial;

namespace JALRIVIO.JpegMini.UI.ViewModels.Preferences
{
    /// <summary>
    /// Where the optimized photos go: over the originals, beside them, or into the export folder.
    /// Shared by the pages that edit the export settings.
    /// </summary>
    public class ExportDestinationViewModel : ViewModelBase
    {
        private bool _saveAsNewFiles;
        private bool _exportToOriginalFolder;
        private string _outputFolder = string.Empty;

        public ExportDestinationViewModel()
        {
            // Created once in the constructor, so bindings always see the same command instance.
            BrowseCommand = new RelayCommand<object>(arg => BrowseOutputFolder());
        }

        public bool SaveAsNewFiles
        {
            get => _saveAsNewFiles;
            set
            {
                // Also announces OptimizeOriginals, whose value is derived from this flag and has
                // no field of its own.
                if (_saveAsNewFiles == value) return;
                _saveAsNewFiles = value;
                OnPropertyChanged(nameof(SaveAsNewFiles));
                OnPropertyChanged(nameof(OptimizeOriginals));
            }
        }

        public bool OptimizeOriginals
        {
            get => !SaveAsNewFiles;
            // Setting it goes through SaveAsNewFiles, so both change notices come from that
            // setter.
            set => SaveAsNewFiles = !value;
        }

        public bool ExportToOriginalFolder
        {
            get => _exportToOriginalFolder;
            set
            {
                if (_exportToOriginalFolder == value) return;
                _exportToOriginalFolder = value;
                OnPropertyChanged(nameof(ExportToOriginalFolder));
            }
        }

        public string OutputFolder
        {
            get => _outputFolder;
            set
            {
                if (_outputFolder == value) return;
                _outputFolder = value;
                OnPropertyChanged(nameof(OutputFolder));
            }
        }

        public ICommand BrowseCommand { get; }

        /// <summary>
        /// Export into a folder needs one; replacing the originals or writing beside them does not.
        /// </summary>
        public bool IsDestinationValid => !SaveAsNewFiles || ExportToOriginalFolder || !string.IsNullOrWhiteSpace(OutputFolder);

        protected void LoadDestination(YarlsPreferences preferences)
        {
            SaveAsNewFiles = preferences.SaveAsNewFiles;
            ExportToOriginalFolder = preferences.ExportToOriginalFolder;
            // A null stored folder becomes empty, which keeps OutputFolder non-null for bindings
            // and for the validity check.
            OutputFolder = preferences.OutputFolder ?? string.Empty;
        }

        protected void SaveDestination(YarlsPreferences preferences)
        {
            preferences.SaveAsNewFiles = SaveAsNewFiles;
            preferences.ExportToOriginalFolder = ExportToOriginalFolder;
            preferences.OutputFolder = OutputFolder;
        }

        private void BrowseOutputFolder()
        {
            // The dialog starts at the current folder; canceling it leaves OutputFolder unchanged.
            using (var dialog = new System.Windows.Forms.FolderBrowserDialog { SelectedPath = OutputFolder })
            {
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    OutputFolder = dialog.SelectedPath;
                }
            }
        }
    }
}
