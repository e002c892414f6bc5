/*
 * Lets the user pick up to four export folders, one shared size, the CPU limit and statistics
 * collection, then rewrites the current preferences on Save. The four checkboxes map onto the
 * first four rows of ExportOptionsCollection. Save builds a new row list from the checked boxes,
 * reusing existing rows and creating rows for indexes past the end. It then writes the
 * preferences, raises ShouldPreferenceTextChange and asks the owner to close through RequestClose.
 * Cancel raises the same close request without saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using JALRIVIO.JpegMini.Common.Entities;
using JALRIVIO.JPEGMini.Common.Entities;
using JALRIVIO.JpegMini.UI.AppStates;
using JALRIVIO.JpegMini.UI.Commands;
using JALRIVIO.JpegMini.UI.ViewModels.Preferences;

namespace JALRIVIO.JpegMini.UI.ViewModels
{
    /// <summary>
    /// The older preferences dialog. Its four export folders are the first four photo rows, each
    /// written to its own subfolder of the export folder; none checked replaces the originals.
    /// </summary>
    public sealed class PreferencesDialogViewModel : ExportDestinationViewModel
    {
        private const int FoldersCount = 4;
        /// <summary>
        /// One flag per folder, at indexes 0 to 3, exposed as ExportToFolder_1 to ExportToFolder_4.
        /// </summary>
        private readonly bool[] _exportToFolder = new bool[FoldersCount];
        private string _size;

        public event Action RequestClose;

        public PreferencesDialogViewModel()
        {
            var preferences = FullApplicationState.CurrentState.YarlsPreferences;
            LoadDestination(preferences);
            for (var index = 0; index < FoldersCount; index++)
            {
                // For example, with SaveAsNewFiles on and two rows, folders 1 and 2 start checked
                // and 3 and 4 unchecked. With SaveAsNewFiles off, all four start unchecked.
                _exportToFolder[index] = preferences.SaveAsNewFiles && index < preferences.ExportOptionsCollection.Count;
            }
            // Shows the Value of the first row that has its own size. When every row is custom or
            // Original Size, or there are no rows, DefaultSize is shown.
            _size = preferences.ExportOptionsCollection.FirstOrDefault(HasOwnSize)?.Value ?? ExportOptionsControlViewModel.DefaultSize.ToString();
            _CPUlimit = preferences.CpuLimit;
            CollectStats = preferences.CollectStats;

            // This command clears only the first folder.
            RemoveFolderCommand = new RelayCommand<object>(arg => ExportToFolder_1 = false);
            SaveCommand = new RelayCommand<object>(arg => Save());
            // Edits are dropped, because the preferences object is written only in Save.
            CancelCommand = new RelayCommand<object>(arg => RequestClose?.Invoke());
        }

        public bool ExportToFolder_1 { get => _exportToFolder[0]; set => SetExportToFolder(0, value, nameof(ExportToFolder_1)); }

        public bool ExportToFolder_2 { get => _exportToFolder[1]; set => SetExportToFolder(1, value, nameof(ExportToFolder_2)); }

        public bool ExportToFolder_3 { get => _exportToFolder[2]; set => SetExportToFolder(2, value, nameof(ExportToFolder_3)); }

        public bool ExportToFolder_4 { get => _exportToFolder[3]; set => SetExportToFolder(3, value, nameof(ExportToFolder_4)); }

        /// <summary>
        /// The size of every checked folder whose row is not a named preset; new rows and Original
        /// Size rows resize the long edge.
        /// </summary>
        public string Size
        {
            get => _size;
            set
            {
                _size = value;
                OnPropertyChanged(nameof(Size));
            }
        }

        public CPULimit _CPUlimit { get; set; }

        public bool CollectStats { get; set; }

        public ICommand RemoveFolderCommand { get; }

        public ICommand SaveCommand { get; }

        public ICommand CancelCommand { get; }

        private void SetExportToFolder(int index, bool value, string propertyName)
        {
            _exportToFolder[index] = value;
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// A row has its own size when it is neither custom nor Original Size. Only such rows take
        /// the dialog's shared Size on save.
        /// </summary>
        private static bool HasOwnSize(ExportOption row) =>
            !row.IsCustom && row.CurrentType != ExportOptionsConstants.ExportOptionsEnum.OriginalSize;

        private void Save()
        {
            var preferences = FullApplicationState.CurrentState.YarlsPreferences;
            var rows = new List<ExportOption>();
            for (var index = 0; index < FoldersCount; index++)
            {
                if (!_exportToFolder[index]) continue;
                // A checked folder with no matching row gets a new Max Long Edge row named after
                // its 1-based number (index 2 gives "Folder 3"). Its Id is drawn from 2000 up to
                // just below int.MaxValue.
                var row = index < preferences.ExportOptionsCollection.Count
                    ? preferences.ExportOptionsCollection[index]
                    : new ExportOption { Id = new Random().Next(2000, int.MaxValue), CurrentType = ExportOptionsConstants.ExportOptionsEnum.MaxLongEdge, CustomFolder = $"Folder {index + 1}" };
                // Turning an Original Size preset into Max Long Edge makes the next check give it
                // the shared size.
                if (!row.IsCustom && row.CurrentType == ExportOptionsConstants.ExportOptionsEnum.OriginalSize)
                    row.CurrentType = ExportOptionsConstants.ExportOptionsEnum.MaxLongEdge;
                // Custom rows keep their own value and name. Every other row takes Size, and its
                // type's description as its name.
                if (HasOwnSize(row))
                {
                    row.Value = Size;
                    row.Name = row.CurrentType.GetDescription();
                }
                rows.Add(row);
            }

            SaveDestination(preferences);
            // With nothing checked, SaveAsNewFiles goes off but the old rows stay, because the
            // collection is replaced only when at least one row was built.
            preferences.SaveAsNewFiles = rows.Count > 0;
            if (rows.Count > 0)
            {
                // Checking any folder always turns off export to the original folder.
                preferences.ExportToOriginalFolder = false;
                preferences.ExportOptionsCollection = rows;
            }
            preferences.CpuLimit = _CPUlimit;
            preferences.CollectStats = CollectStats;
            JALRIVIO.JpegMini.UI.ViewModels.Preferences.Helpers.SavePreferences();
            // The change notice and the close request come only after the preferences are written.
            preferences.ShouldPreferenceTextChange?.Invoke();
            RequestClose?.Invoke();
        }
    }
}
