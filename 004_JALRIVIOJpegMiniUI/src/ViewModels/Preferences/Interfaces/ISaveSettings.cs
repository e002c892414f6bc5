/*
 * Single-method contract for objects that persist their settings when Save is called.
 */
namespace JALRIVIO.JpegMini.UI.ViewModels.Preferences.Interfaces
{
    public interface ISaveSettings
    {
        void Save();
    }
}
