using JALRIVIO.JpegMini.UI.AppStates;
using JALRIVIO.JpegMini.UI.ViewModels.Preferences.Interfaces;

namespace JALRIVIO.JpegMini.UI.ViewModels.Preferences
{
    /// <summary>
    /// The privacy page of the preferences window: whether usage reports may be sent.
    /// </summary>
    public sealed class PreferencesSecurityViewModel : ISaveSettings
    {
        public PreferencesSecurityViewModel()
        {
            CollectStats = FullApplicationState.CurrentState.YarlsPreferences.CollectStats;
        }

        public bool CollectStats { get; set; }

        public void Save()
        {
            FullApplicationState.CurrentState.YarlsPreferences.CollectStats = CollectStats;
            Helpers.SavePreferences();
        }
    }
}
