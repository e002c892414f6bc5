/*
 * With no run or preflight active, the full app state asks for overwrite confirmation and then
 * begins a new session with the LED on. Otherwise it appends the paths to the current run.
 */
using System.Collections.Generic;

namespace JALRIVIO.JpegMini.UI.AppStates
{
    public sealed class FullAppState : AppStateBase
    {
        public FullAppState(IShell shell) : base(shell)
        {
        }

        public override void StartProcessing(IList<string> paths)
        {
            if (!PhotoManager.IsProcessing && !PhotoManager.IsPreflighting)
            {
                Shell.ShowOverWriteWarning(shouldContinue =>
                {
                    if (!shouldContinue) return;
                    Shell.IsLedActive = true;
                    BeginProcessing(paths);
                });
            }
            else
            {
                ContinueProcessing(paths);
            }
        }
    }
}
