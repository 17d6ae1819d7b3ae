/*
 * Selection model over assembly items: returns them as models or view models, selects one or many
 * (clearSelection defaults to true), clears, and reports whether model-compare results are active.
 */
using SpinFire.Controls.TreeListView;
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Graphics.Interfaces
{
	public interface IBrowser3DAssemblyViewModel : ISelectionModel
	{
		bool IsModelCompareResultsViewModelActive { get; }

		AssemblyItemModel[] GetSelectedAssemblyItemModels();

		IAssemblyItemViewModel[] GetSelectedAssemblyItemViewModels();

		void SelectAssemblyItemModel(AssemblyItemModel assemblyItemModel, bool clearSelection = true);

		void SelectAssemblyItemModels(AssemblyItemModel[] assemblyItemModels, bool clearSelection = true);

		void ClearSelectedAssemblyItemModels();
	}
}
