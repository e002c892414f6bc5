/*
 * Edits the YarlsPreferences held in FullApplicationState. InitData records a text description of
 * the preferences, loads the destination and builds one ExportOptionsView per photo export option
 * plus a single video row. Each view is bound to an ExportOptionsControlViewModel that calls back
 * here to remove itself or to refresh every row. Save writes the destination and each row's
 * current settings back and saves the preferences. It sends a configuration_changed analytics
 * event only when a new description differs from the recorded one. The Application.Exit handler
 * links the two methods: InitData attaches it and Save detaches it, so a tab that is still shown
 * at exit is saved once.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using JALRIVIO.JPEGMini.Common.Entities;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;
using JALRIVIO.JpegMini.UI.AppStates;
using JALRIVIO.JpegMini.UI.Commands;
using JALRIVIO.JpegMini.UI.Versions.Version4.Views.Tabs.Configuration.ExportOptions;
using JALRIVIO.JpegMini.UI.ViewModels.Preferences;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Tabs.Configuration
{
    /// <summary>
    /// The configuration tab: the destination, one row per photo export option and the video row.
    /// Loaded each time the tab is shown and saved when it is left.
    /// </summary>
    public sealed class ConfigurationViewModel : ExportDestinationViewModel
    {
        private Visibility _hiddenOptionsVisibility = Visibility.Collapsed;
        /// <summary>
        /// The Describe text taken in InitData; Save compares against it to decide whether anything
        /// changed.
        /// </summary>
        private string _savedPreferences;

        public ConfigurationViewModel()
        {
            // A new row starts from a default ExportOption and is a photo row.
            AddCommand = new RelayCommand<object>(arg => AddRow(new ExportOption()));
        }

        public ObservableCollection<ExportOptionsView> PhotoOptions { get; } = new ObservableCollection<ExportOptionsView>();

        public ObservableCollection<ExportOptionsView> VideoOptions { get; } = new ObservableCollection<ExportOptionsView>();

        public ICommand AddCommand { get; }

        /// <summary>
        /// The processor limit is shown only when Shift is held while the tab opens.
        /// </summary>
        public Visibility HiddenOptionsVisibility
        {
            get => _hiddenOptionsVisibility;
            set
            {
                if (_hiddenOptionsVisibility == value) return;
                _hiddenOptionsVisibility = value;
                OnPropertyChanged(nameof(HiddenOptionsVisibility));
            }
        }

        public void InitData()
        {
            var preferences = FullApplicationState.CurrentState.YarlsPreferences;
            // Taken before any row is edited, so the comparison in Save measures only the changes
            // made during this visit.
            _savedPreferences = Describe(preferences);
            LoadDestination(preferences);
            // Read once here: pressing Shift later changes nothing until the tab is shown again.
            HiddenOptionsVisibility = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift)
                ? Visibility.Visible
                : Visibility.Collapsed;

            // The collections live as long as the view model, so the rows from the last visit are
            // cleared before they are rebuilt.
            PhotoOptions.Clear();
            foreach (var option in preferences.ExportOptionsCollection)
            {
                AddRow(option);
            }

            VideoOptions.Clear();
            // There is always exactly one video row, which Save reads as VideoOptions[0].
            VideoOptions.Add(CreateRow(preferences.VideoExportOption, true));

            // Leaving the tab saves it, but closing the program unloads nothing, so the exit
            // saves a tab that is still shown.
            Application.Current.Exit -= OnExit;
            // Together with the removal above, the handler stays attached at most once however
            // often InitData runs.
            Application.Current.Exit += OnExit;
        }

        public void Save()
        {
            // Detached first, so an exit after the tab was left and saved does not save again.
            Application.Current.Exit -= OnExit;
            // With no photo rows nothing is written, so the preferences never receive an empty
            // ExportOptionsCollection, which GetOptimizationMode reads at index 0.
            if (PhotoOptions.Count == 0) return;

            var preferences = FullApplicationState.CurrentState.YarlsPreferences;
            SaveDestination(preferences);
            // The options keep the order of the rows on screen.
            preferences.ExportOptionsCollection = PhotoOptions.Select(view => RowOf(view).GetCurrentSettings()).ToList();
            preferences.VideoExportOption = RowOf(VideoOptions[0]).GetCurrentSettings();
            JALRIVIO.JpegMini.UI.ViewModels.Preferences.Helpers.SavePreferences();
            preferences.ShouldPreferenceTextChange?.Invoke();

            // A save without real edits, or one that only renews preset ids, sends no event.
            if (Describe(preferences) != _savedPreferences)
            {
                GA4.Current.SendEvent(GA4Parameters.EventType.configuration_changed,
                    new Dictionary<GA4Parameters.EventScopeDimensions, GA4Parameters.EventScopeDimensionsValues>
                    {
                        { GA4Parameters.EventScopeDimensions.omode, GetOptimizationMode(preferences) }
                    });
            }
        }

        /// <summary>
        /// The settings this tab edits, without the ids that preset rows get anew on each save
        /// (and without the size that an original size row carries).
        /// </summary>
        private static string Describe(YarlsPreferences preferences)
        {
            // A row of any other type, with Value 1600, AdditionalValue 0 and Name "Web", gives
            // "{type}:1600:0:Web". An original-size row gives only its type name, so its carried
            // size never counts as a change.
            var options = preferences.ExportOptionsCollection.Concat(new[] { preferences.VideoExportOption })
                .Select(option => option.CurrentType == ExportOptionsConstants.ExportOptionsEnum.OriginalSize
                    ? option.CurrentType.ToString()
                    : $"{option.CurrentType}:{option.Value}:{option.AdditionalValue}:{option.Name}");
            // For example, new files exported to an output folder with one photo row and the video
            // row give "True|False|folder|photo row|video row".
            return string.Join("|", new[] { preferences.SaveAsNewFiles.ToString(), preferences.ExportToOriginalFolder.ToString(), preferences.OutputFolder }.Concat(options));
        }

        /// <summary>
        /// Overwriting the originals gives original, more than one photo row gives multisize, and a
        /// single row gives export when it keeps the original size and resize otherwise.
        /// </summary>
        private static GA4Parameters.EventScopeDimensionsValues GetOptimizationMode(YarlsPreferences preferences)
        {
            if (!preferences.SaveAsNewFiles) return GA4Parameters.EventScopeDimensionsValues.original;
            if (preferences.ExportOptionsCollection.Count > 1) return GA4Parameters.EventScopeDimensionsValues.multisize;
            return preferences.ExportOptionsCollection[0].CurrentType == ExportOptionsConstants.ExportOptionsEnum.OriginalSize
                ? GA4Parameters.EventScopeDimensionsValues.export
                : GA4Parameters.EventScopeDimensionsValues.resize;
        }

        private void OnExit(object sender, ExitEventArgs e) => Save();

        /// <summary>
        /// The cast relies on CreateRow having set an ExportOptionsControlViewModel as the
        /// DataContext of every view.
        /// </summary>
        private static ExportOptionsControlViewModel RowOf(ExportOptionsView view) => (ExportOptionsControlViewModel)view.DataContext;

        private void AddRow(ExportOption option)
        {
            PhotoOptions.Add(CreateRow(option, false));
            // Visibility is worked out again for all rows after each add or remove: with two rows
            // both show the button, and after one is removed the remaining row hides it.
            UpdateRemoveButtons();
        }

        private void RemoveRow(ExportOptionsView view)
        {
            PhotoOptions.Remove(view);
            UpdateRemoveButtons();
        }

        /// <summary>
        /// A lone photo row cannot be removed; the video row never can.
        /// </summary>
        private void UpdateRemoveButtons()
        {
            foreach (var view in PhotoOptions)
            {
                // Hidden rather than Collapsed, so the row keeps the button's layout space while
                // it is not shown.
                RowOf(view).RemoveButtonVisibility = PhotoOptions.Count > 1 ? Visibility.Visible : Visibility.Hidden;
            }
        }

        /// <summary>
        /// After the custom sizes change every row rebuilds its list and keeps its choice.
        /// </summary>
        private void UpdateAllRows()
        {
            // The video row is included, since it also lists the custom sizes.
            foreach (var view in PhotoOptions.Concat(VideoOptions))
            {
                RowOf(view).UpdateExportModesCollection();
            }
        }

        private ExportOptionsView CreateRow(ExportOption option, bool isVideo)
        {
            var view = new ExportOptionsView();
            // The row reaches back to this class only through these callbacks: RemoveRow for its
            // remove button and UpdateAllRows after the custom sizes change.
            var row = new ExportOptionsControlViewModel
            {
                ParentElement = view,
                RemoveAction = RemoveRow,
                UpdateAllControls = UpdateAllRows
            };
            view.DataContext = row;
            // isVideo is true only for the single video row built in InitData.
            row.InitData(option, isVideo);
            return view;
        }
    }
}
