/*
 * Opens a results view for a model compare and takes processing values, returning a bool.
 */
using SpinFire.Graphics.Models.Analysis;

namespace SpinFire.Graphics.Interfaces
{
	public interface IModelCompareViewModel
	{
		IModelCompareResultsViewModel OpenModelCompareResultsDialog(ModelCompareModel modelCompareModel);

		bool NotifyOfProcessingValueChanged(float value);
	}
}
