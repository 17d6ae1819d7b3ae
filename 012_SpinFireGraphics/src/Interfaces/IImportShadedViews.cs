/*
 * Import option flag for shaded views, both readable and settable.
 */
namespace SpinFire.Graphics.Interfaces
{
	public interface IImportShadedViews
	{
		bool ImportShadedViews { get; set; }
	}
}
