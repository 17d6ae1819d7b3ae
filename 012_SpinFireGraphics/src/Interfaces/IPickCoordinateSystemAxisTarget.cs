/*
 * Receives a picked coordinate system axis as an HPS vector.
 */
using HPS;

namespace SpinFire.Graphics.Interfaces
{
	public interface IPickCoordinateSystemAxisTarget
	{
		void OnPickCoordinateSystemAxis(Vector axisVector);
	}
}
