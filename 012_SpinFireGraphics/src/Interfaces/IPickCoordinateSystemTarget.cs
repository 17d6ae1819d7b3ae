/*
 * Receives a picked coordinate system location as an HPS point.
 */
using HPS;

namespace SpinFire.Graphics.Interfaces
{
	public interface IPickCoordinateSystemTarget
	{
		void OnPickCoordinateSystem(Point point);
	}
}
