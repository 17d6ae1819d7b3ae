/*
 * Import option flag for wireframes, both readable and settable.
 */
namespace SpinFire.Graphics.Interfaces
{
	public interface IImportWireframes
	{
		bool ImportWireframes { get; set; }
	}
}
