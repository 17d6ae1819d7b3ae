/*
 * Supplies a regular expression pattern for drawing file extensions.
 */
namespace SpinFire.Graphics.Interfaces
{
	public interface IHasDrawingExtension
	{
		string DrawingExtensionRegexPattern { get; }
	}
}
