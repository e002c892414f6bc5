/*
 * Lists three application states; the enum itself carries no behaviour.
 */
namespace JALRIVIO.JpegMini.UI.AppStates
{
    public enum AppState
    {
        Full,
        Free,
        Simulation
    }
}
