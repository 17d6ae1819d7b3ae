using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Interfaces
{
	/// <summary>
	/// The outcome of a pick in a view.
	/// </summary>
	public class PickResult
	{
		/// <summary>
		/// One picked spot, in world coordinates.
		/// </summary>
		public struct Hit
		{
			public Point3D Position;
		}
	}
}
