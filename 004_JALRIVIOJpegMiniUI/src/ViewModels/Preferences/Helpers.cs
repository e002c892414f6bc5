using JALRIVIO.JpegMini.UI.AppStates;

namespace JALRIVIO.JpegMini.UI.ViewModels.Preferences
{
    public static class Helpers
    {
        /// <summary>
        /// The preferences live in the application state, so saving them writes the whole state.
        /// </summary>
        public static void SavePreferences()
        {
            FullApplicationState.CurrentState.Save();
        }
    }
}
