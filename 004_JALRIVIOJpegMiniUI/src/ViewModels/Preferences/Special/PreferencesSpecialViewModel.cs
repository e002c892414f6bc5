using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Tabs.Configuration.HiddenOptions;
using JALRIVIO.JpegMini.UI.ViewModels.Preferences.Interfaces;

namespace JALRIVIO.JpegMini.UI.ViewModels.Preferences.Special
{
    /// <summary>
    /// The processor limit page of the preferences window; loaded when created, saved on Apply.
    /// </summary>
    public sealed class PreferencesSpecialViewModel : HiddenOptionsViewModel, ISaveSettings
    {
        public PreferencesSpecialViewModel()
        {
            InitData();
        }
    }
}
