/*
 * Static shortcut that reads FullApplicationState.CurrentState on every access, in the same way as
 * UIAppSession.CurrentState.
 */
using JALRIVIO.JpegMini.UI.AppStates;

namespace JALRIVIO.JpegMini.UI
{
    public static class StateManager
    {
        public static FullApplicationState CurrentState
        {
            get
            {
                return FullApplicationState.CurrentState;
            }
        }
    }
}
