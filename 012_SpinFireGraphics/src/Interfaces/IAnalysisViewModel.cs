/*
 * Accepts each change to an analysis's processing value as a float.
 */
namespace SpinFire.Graphics.Interfaces
{
	public interface IAnalysisViewModel
	{
		void NotifyOfProcessingValueChanged(float value);
	}
}
