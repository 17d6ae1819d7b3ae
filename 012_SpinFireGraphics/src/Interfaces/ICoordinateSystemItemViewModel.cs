/*
 * Coordinate system item that can be activated and focused in one call.
 */
namespace SpinFire.Graphics.Interfaces
{
	public interface ICoordinateSystemItemViewModel
	{
		void ActivateAndFocus();
	}
}
