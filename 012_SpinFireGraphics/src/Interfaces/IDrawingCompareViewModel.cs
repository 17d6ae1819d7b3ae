/*
 * Opens a results view for a drawing compare model and takes processing value updates.
 */
using SpinFire.Graphics.Models.Analysis;

namespace SpinFire.Graphics.Interfaces
{
	public interface IDrawingCompareViewModel
	{
		IDrawingCompareResultsViewModel OpenDrawingCompareResultsDialog(DrawingCompareModel drawingCompareModel);

		void NotifyOfProcessingValueChanged(float value);
	}
}
