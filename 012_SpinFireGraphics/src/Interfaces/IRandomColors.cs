/*
 * Option flag for random colors, both readable and settable.
 */
namespace SpinFire.Graphics.Interfaces
{
	public interface IRandomColors
	{
		bool RandomColors { get; set; }
	}
}
