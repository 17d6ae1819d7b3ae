/*
 * Event handler that reports its event type as a native-sized integer.
 */
namespace SpinFire.Graphics.Interfaces
{
	public interface IEventHandler
	{
		nint EventType { get; }
	}
}
