using JALRIVIO.JpegMini.UI.AppStates;

namespace JALRIVIO.JPEGMini.Controllers
{
    /// <summary>
    /// Another way in to the one application state.
    /// </summary>
    public sealed class AppManager
    {
        public static AppManager GetApplication { get; } = new AppManager();

        public FullApplicationState CurrentState => FullApplicationState.CurrentState;
    }
}
