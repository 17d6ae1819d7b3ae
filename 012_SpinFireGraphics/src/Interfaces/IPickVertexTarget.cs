/*
 * Receives a single picked vertex as an HPS point.
 */
using HPS;

namespace SpinFire.Graphics.Interfaces
{
	public interface IPickVertexTarget
	{
		void OnPickVertex(Point vertex);
	}
}
