/*
 * Any interactive view that can update its magnifying glass background color.
 */
namespace SpinFire.Graphics.Interfaces
{
	public interface IInteractiveView
	{
		void UpdateMagnifyingGlassBackgroundColor();
	}
}
