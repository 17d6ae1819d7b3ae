/*
 * Import option flag for construction entities, both readable and settable.
 */
namespace SpinFire.Graphics.Interfaces
{
	public interface IImportConstructionEntities
	{
		bool ImportConstructionEntities { get; set; }
	}
}
