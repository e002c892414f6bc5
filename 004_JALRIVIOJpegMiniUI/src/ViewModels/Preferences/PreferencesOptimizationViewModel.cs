/*
 * Edits the export destination, the first photo export row and the video export row of the current
 * preferences, and writes them back on Save. The constructor loads all three from the same
 * preferences object. Both option editors share one callback, so a change in either refreshes the
 * export modes of both. Every property change reports whether the destination is valid through
 * SetApplyButtonStateAction, which the owner must set before anything is reported.
 */
using System;
using JALRIVIO.JpegMini.UI.AppStates;
using JALRIVIO.JpegMini.UI.ViewModels.Preferences.Interfaces;

namespace JALRIVIO.JpegMini.UI.ViewModels.Preferences
{
    /// <summary>
    /// The optimization page of the preferences window: the destination, the first photo row and
    /// the video row. Saved on Apply.
    /// </summary>
    public sealed class PreferencesOptimizationViewModel : ExportDestinationViewModel, ISaveSettings
    {
        public PreferencesOptimizationViewModel()
        {
            var preferences = FullApplicationState.CurrentState.YarlsPreferences;
            LoadDestination(preferences);
            ImageOptions.UpdateAllControls = UpdateAllControls;
            VideoOptions.UpdateAllControls = UpdateAllControls;
            // Expects the collection to hold at least one row, since index 0 is read without a
            // check.
            ImageOptions.InitData(preferences.ExportOptionsCollection[0]);
            VideoOptions.InitData(preferences.VideoExportOption, true);
            // Any property change re-evaluates the apply button, not only changes to the
            // destination.
            PropertyChanged += (sender, args) => SetApplyButtonState();
        }

        public ExportOptionsControlViewModel ImageOptions { get; } = new ExportOptionsControlViewModel();

        public ExportOptionsControlViewModel VideoOptions { get; } = new ExportOptionsControlViewModel();

        public Action<bool> SetApplyButtonStateAction { get; set; }

        public void SetApplyButtonState()
        {
            // With no handler set, nothing is reported.
            SetApplyButtonStateAction?.Invoke(IsDestinationValid);
        }

        public void Save()
        {
            var preferences = FullApplicationState.CurrentState.YarlsPreferences;
            SaveDestination(preferences);
            // This page shows the first photo row only; the others stay as they are.
            preferences.ExportOptionsCollection[0] = ImageOptions.GetCurrentSettings();
            preferences.VideoExportOption = VideoOptions.GetCurrentSettings();
            // The preferences are written to disk only after the destination and both rows are in
            // the shared object.
            Helpers.SavePreferences();
        }

        private void UpdateAllControls()
        {
            ImageOptions.UpdateExportModesCollection();
            VideoOptions.UpdateExportModesCollection();
        }
    }
}
