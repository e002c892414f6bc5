using JALRIVIO.JpegMini.UI.AppStates;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.MiniMode.PopUp
{
    /// <summary>
    /// Asked before files dropped on mini mode replace their originals; yes goes on. "Don't show
    /// again" is kept in the state, as the main window's warning page keeps it.
    /// </summary>
    internal sealed class OverwriteWarningMiniModeViewModel : WarningMiniModeViewModel
    {
        public override string Header => WarningsMessages.AfterSelectFileFolderTitle;

        public override string Message => WarningsMessages.AfterSelectFileFolder;

        public bool DontShowAgain { get; set; }

        protected override void Answer(bool yes)
        {
            if (yes && DontShowAgain)
            {
                FullApplicationState.CurrentState.DontShowOverwriteWarning = true;
                FullApplicationState.CurrentState.Save();
            }

            base.Answer(yes);
        }
    }
}
