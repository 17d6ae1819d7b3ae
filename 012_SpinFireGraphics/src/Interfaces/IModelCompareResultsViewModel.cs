/*
 * Holds a model compare model, hears selected view changes, and closes with optional reset.
 */
using SpinFire.Graphics.Models.Analysis;

namespace SpinFire.Graphics.Interfaces
{
	public interface IModelCompareResultsViewModel
	{
		ModelCompareModel ModelCompareModel { get; set; }

		void NotifyOfSelectedViewChanged();

		void Close(bool resetGeometryDataToDefault = false);
	}
}
