/*
 * 3D browser hook for the markups tree and deleting dimension models.
 */
using SpinFire.Graphics.Models.Markups;

namespace SpinFire.Graphics.Interfaces
{
	public interface IDocument3DBrowserViewModel
	{
		void MarkupsTree();
		void DeleteDimensionModel(DimensionModel dimensionModel);
	}
}
