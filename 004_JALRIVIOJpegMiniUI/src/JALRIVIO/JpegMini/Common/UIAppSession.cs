/*
 * Singleton that exposes the application state: every read of CurrentState goes to
 * FullApplicationState.CurrentState, so it returns whatever instance that property holds at that
 * moment.
 */
using JALRIVIO.JpegMini.UI.AppStates;

namespace JALRIVIO.JpegMini.Common
{
    public sealed class UIAppSession
    {
        private static readonly UIAppSession current = new UIAppSession();

        public static UIAppSession Current
        {
            get
            {
                return current;
            }
        }

        public FullApplicationState CurrentState
        {
            get
            {
                return FullApplicationState.CurrentState;
            }
        }
    }
}
