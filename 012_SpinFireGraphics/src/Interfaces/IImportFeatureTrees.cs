/*
 * Import option flag for feature trees, both readable and settable.
 */
namespace SpinFire.Graphics.Interfaces
{
	public interface IImportFeatureTrees
	{
		bool ImportFeatureTrees { get; set; }
	}
}
