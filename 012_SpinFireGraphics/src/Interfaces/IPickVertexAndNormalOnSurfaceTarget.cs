/*
 * Receives a picked vertex together with its surface normal.
 */
using HPS;

namespace SpinFire.Graphics.Interfaces
{
	public interface IPickVertexAndNormalOnSurfaceTarget
	{
		void OnPickVertexAndNormalOnSurface(Point vertex, Vector normal);
	}
}
