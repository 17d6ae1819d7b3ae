/*
 * Origin point read as three floats and set in one call.
 */
namespace SpinFire.Graphics.Interfaces
{
	public interface IOrigin
	{
		float OriginX { get; }

		float OriginY { get; }

		float OriginZ { get; }

		void SetOrigin(float x, float y, float z);
	}
}
