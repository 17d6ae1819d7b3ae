/*
 * Receives the points of a picked edge as an array.
 */
using HPS;

namespace SpinFire.Graphics.Interfaces
{
	public interface IPickEdgeTarget
	{
		void OnPickEdge(Point[] edgePoints);
	}
}
