/*
 * Takes IME composition result and current composition strings, returning a bool.
 */
namespace SpinFire.Graphics.Interfaces
{
	public interface IIMECompositionEventHandler
	{
		bool OnIMEComposition(string compositionResult, string composition);
	}
}
