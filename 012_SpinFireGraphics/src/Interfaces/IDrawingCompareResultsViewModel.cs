/*
 * Holds a settable drawing compare model and can be closed.
 */
using SpinFire.Graphics.Models.Analysis;

namespace SpinFire.Graphics.Interfaces
{
	public interface IDrawingCompareResultsViewModel
	{
		DrawingCompareModel DrawingCompareModel { get; set; }

		void Close();
	}
}
