/*
 * Gets, sets and clears the selected drawing item models; both select methods default
 * clearSelection to true.
 */
using SpinFire.Graphics.Models.Drawing;

namespace SpinFire.Graphics.Interfaces
{
	public interface IBrowser2DDrawingViewModel
	{
		DrawingItemModel[] GetSelectedDrawingItemModels();
		void SelectDrawingItemModel(DrawingItemModel drawingItemModel, bool clearSelection = true);
		void SelectDrawingItemModels(DrawingItemModel[] drawingItemModels, bool clearSelection = true);
		void ClearSelectedDrawingItemModels();
	}
}
