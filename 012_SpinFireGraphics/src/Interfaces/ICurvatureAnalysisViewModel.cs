/*
 * Color bar analysis that also hears minimum and maximum value changes.
 */
namespace SpinFire.Graphics.Interfaces
{
	public interface ICurvatureAnalysisViewModel : IColorBarAnalysisViewModel, IAnalysisViewModel
	{
		void NotifyOfMinValueChanged();
		void NotifyOfMaxValueChanged();
	}
}
