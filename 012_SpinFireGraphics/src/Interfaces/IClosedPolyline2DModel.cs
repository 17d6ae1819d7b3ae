/*
 * Closed 2D polyline model exposing a settable brush color.
 */
using System.Windows.Media;

namespace SpinFire.Graphics.Interfaces
{
	public interface IClosedPolyline2DModel
	{
		Color BrushColor { get; set; }
	}
}
