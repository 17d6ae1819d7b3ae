using HPS;

namespace SpinFire.Graphics.Interfaces
{
	public interface IPickCircleTarget
	{
		/// <summary>
		/// Receives the radius and center of the picked circle.
		/// </summary>
		void OnPickCircle(double radius, Point center);
	}
}
