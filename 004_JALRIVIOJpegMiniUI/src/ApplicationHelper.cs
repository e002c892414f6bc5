/*
 * A static wrapper that closes the application through App.ExitApp.
 */
namespace JALRIVIO.JpegMini.UI
{
    public static class ApplicationHelper
    {
        public static void CloseApplication()
        {
            App.ExitApp();
        }
    }
}
