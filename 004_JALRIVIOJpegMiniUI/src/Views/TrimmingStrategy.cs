/*
 * Three trimming choices: Left, Right or None.
 */
namespace JALRIVIO.JpegMini.UI.Views
{
    public enum TrimmingStrategy { Left, Right, None }
}
