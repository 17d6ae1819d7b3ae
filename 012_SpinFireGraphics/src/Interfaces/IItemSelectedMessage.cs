/*
 * Selection message flags: context menu, keep selection, and canvas update.
 */
namespace SpinFire.Graphics.Interfaces
{
	public interface IItemSelectedMessage
	{
		bool ShowContextMenu { get; }
		bool KeepCurrentSelection { get; set; }
		bool UpdateCanvas { get; set; }
	}
}
