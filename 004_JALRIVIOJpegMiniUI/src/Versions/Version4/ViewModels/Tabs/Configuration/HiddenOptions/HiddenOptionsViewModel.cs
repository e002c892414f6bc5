/*
 * Holds the processor limit chosen on the hidden options page between loading and saving. InitData
 * copies it from the current preferences, SetCurrentCpuLimit changes only this copy, and Save
 * writes it back and persists it.
 */
using JALRIVIO.JpegMini.Common.Entities;
using JALRIVIO.JpegMini.UI.AppStates;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Tabs.Configuration.HiddenOptions
{
    /// <summary>
    /// The processor limit: the choice is kept here and written to the preferences on Save.
    /// </summary>
    public class HiddenOptionsViewModel
    {
        public CPULimit CpuLimit { get; private set; }

        public void InitData()
        {
            CpuLimit = FullApplicationState.CurrentState.YarlsPreferences.CpuLimit;
        }

        public void SetCurrentCpuLimit(CPULimit limit)
        {
            CpuLimit = limit;
        }

        public void Save()
        {
            var preferences = FullApplicationState.CurrentState.YarlsPreferences;
            preferences.CpuLimit = CpuLimit;
            JALRIVIO.JpegMini.UI.ViewModels.Preferences.Helpers.SavePreferences();
            // Raised after saving, so its listener reads the stored limit; when no handler is set,
            // nothing is raised.
            preferences.ShouldPreferenceTextChange?.Invoke();
        }
    }
}
