/*
 * Names the MB, GB and TB units used by the rolling counter.
 */
namespace JALRIVIO.JpegMini.UI.Controls.RollingCounter
{
	public enum Units { MB, GB, TB }
}
