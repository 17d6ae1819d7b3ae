/*
 * Receives the surface normal picked, as an HPS vector.
 */
using HPS;

namespace SpinFire.Graphics.Interfaces
{
	public interface IPickNormalOnSurfaceTarget
	{
		void OnPickNormalOnSurface(Vector normal);
	}
}
