/*
 * Import option flag for hidden objects, both readable and settable.
 */
namespace SpinFire.Graphics.Interfaces
{
	public interface IImportHiddenObjects
	{
		bool ImportHiddenObjects { get; set; }
	}
}
