/*
 * Import option flag for hidden entities, both readable and settable.
 */
namespace SpinFire.Graphics.Interfaces
{
	public interface IImportHiddenEntities
	{
		bool ImportHiddenEntities { get; set; }
	}
}
