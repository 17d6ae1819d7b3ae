/*
 * Rule-based coloring view model that takes processing value changes as floats.
 */
namespace SpinFire.Graphics.Interfaces
{
	public interface IRuleBasedColoringViewModel
	{
		void NotifyOfProcessingValueChanged(float value);
	}
}
