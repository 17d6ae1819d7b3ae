/*
 * Color bar analysis view model: opens a results view for a graphics model, closes, and hears
 * changes to each of five markers.
 */
using SpinFire.Graphics.Models.Analysis;

namespace SpinFire.Graphics.Interfaces
{
	public interface IColorBarAnalysisViewModel : IAnalysisViewModel
	{
		IAnalysisResultsViewModel OpenColorBarAnalysisResultsDialog(IAnalysisGraphicsModel analysisGraphicsModel);

		void Close();

		void NotifyOfLowerMarkerChanged();

		void NotifyOfLowerMiddleMarkerChanged();

		void NotifyOfMiddleMarkerChanged();

		void NotifyOfUpperMiddleMarkerChanged();

		void NotifyOfUpperMarkerChanged();
	}
}
