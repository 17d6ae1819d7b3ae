/*
 * Two boolean drawing options: black and white, and line thickness.
 */
namespace SpinFire.Graphics.Interfaces
{
	public interface IDrawingOptions
	{
		bool BlackAndWhite { get; set; }
		bool LineThickness { get; set; }
	}
}
