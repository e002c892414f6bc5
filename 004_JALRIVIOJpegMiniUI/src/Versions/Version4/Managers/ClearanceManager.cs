using JALRIVIO.IxriNix.UI.Versions.Version4.Utils;
using JALRIVIO.IxriNix.UI.Versions.Version4.Utils.Variables;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Managers
{
    /// <summary>
    /// Gives back, when the Version4 window closes, what its start took: the licence and trial
    /// workers, the running photos, the mini-mode window and the page host's hooks.
    /// </summary>
    public sealed class ClearanceManager
    {
        private static readonly ClearanceManager Instance = new ClearanceManager();

        public static ClearanceManager Current
        {
            get { return Instance; }
        }

        public void RemoveClearance()
        {
            LicenseManager.Current.Dispose();
            TrialManager.Current.Dispose();
            MainManager.Current.Release();
            MainManager.PhotoManager.StopProcessing();
            MainManager.Current.MinimiseHandlingManager.CloseMini();
        }
    }
}
