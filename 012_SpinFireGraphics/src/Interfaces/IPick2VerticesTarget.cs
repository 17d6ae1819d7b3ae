/*
 * Receives the two vertices picked, as HPS points.
 */
using HPS;

namespace SpinFire.Graphics.Interfaces
{
	public interface IPick2VerticesTarget
	{
		void OnPick2Vertices(Point vertex1, Point vertex2);
	}
}
