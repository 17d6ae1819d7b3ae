/*
 * Receives the three vertices picked, as HPS points.
 */
using HPS;

namespace SpinFire.Graphics.Interfaces
{
	public interface IPick3VerticesTarget
	{
		void OnPick3Vertices(Point vertex1, Point vertex2, Point vertex3);
	}
}
