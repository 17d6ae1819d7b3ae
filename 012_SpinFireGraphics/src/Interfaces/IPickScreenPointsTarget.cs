/*
 * Receives picked screen points with their 3D view, returning a bool.
 */
using HPS;

namespace SpinFire.Graphics.Interfaces
{
	public interface IPickScreenPointsTarget
	{
		bool OnPickScreenPoints(Point[] points, Graphics3DView graphics3DView);
	}
}
