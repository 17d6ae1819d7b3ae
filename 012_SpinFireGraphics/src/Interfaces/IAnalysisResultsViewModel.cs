/*
 * Active flag, selected-view notification and close, optionally resetting geometry data.
 */
namespace SpinFire.Graphics.Interfaces
{
	public interface IAnalysisResultsViewModel
	{
		bool IsActive { get; }

		void NotifyOfSelectedViewChanged();

		void Close(bool resetGeometryDataToDefault = false);
	}
}
