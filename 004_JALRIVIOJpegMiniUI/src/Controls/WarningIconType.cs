/*
 * Lists the warning icon kinds: exclamation, question, or None as a third choice.
 */
using System.Windows.Controls;

namespace JALRIVIO.JpegMini.UI.Controls
{
    public enum WarningIconType
    {
        Exclamation,
        Question,
        None
    }
}
