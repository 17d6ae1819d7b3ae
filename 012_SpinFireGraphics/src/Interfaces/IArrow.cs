/*
 * Lets callers set an arrow's color from a WPF Color.
 */
using System.Windows.Media;

namespace SpinFire.Graphics.Interfaces
{
	public interface IArrow
	{
		void SetArrowColor(Color color);
	}
}
