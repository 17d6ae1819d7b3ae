/*
 * Orientation as three axes: nine read-only float components, a setter per axis taking x, y and z,
 * and a settable ChangingAxis.
 */
using SpinFire.IO.Data.Primitives;

namespace SpinFire.Graphics.Interfaces
{
	public interface IOrientation
	{
		Axis ChangingAxis { get; set; }

		float XAxisX { get; }

		float XAxisY { get; }

		float XAxisZ { get; }

		float YAxisX { get; }

		float YAxisY { get; }

		float YAxisZ { get; }

		float ZAxisX { get; }

		float ZAxisY { get; }

		float ZAxisZ { get; }

		void SetXAxis(float x, float y, float z);

		void SetYAxis(float x, float y, float z);

		void SetZAxis(float x, float y, float z);
	}
}
