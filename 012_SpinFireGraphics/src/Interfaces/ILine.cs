/*
 * Lets callers set a line's color from a WPF Color.
 */
using System.Windows.Media;

namespace SpinFire.Graphics.Interfaces
{
	public interface ILine
	{
		void SetLineColor(Color color);
	}
}
