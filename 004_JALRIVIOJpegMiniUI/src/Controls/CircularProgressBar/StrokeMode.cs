/*
 * Enumerates three stroke placement modes for the circular progress bar control.
 */
namespace JALRIVIO.JpegMini.UI.Controls.CircularProgressBar 
{
    public enum StrokeMode
    {
        Middle, 
        Inside, 
        Outside
    }
}
