/*
 * 2D line model with settable weight, line pattern and pen color.
 */
using System.Windows.Media;
using SpinFire.IO.Data.Markups.Shapes;

namespace SpinFire.Graphics.Interfaces
{
	public interface ILine2DModel
	{
		float Weight { get; set; }
		LinePattern Pattern { get; set; }
		Color PenColor { get; set; }
	}
}
