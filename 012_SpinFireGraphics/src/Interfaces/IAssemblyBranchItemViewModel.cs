/*
 * Extends the assembly item contract for branch nodes with children: it exposes child count and
 * loading state, gives the branch model and tree selection, adds children, and loads surfaces
 * asynchronously or all children recursively.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SpinFire.Controls.TreeListView;
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Graphics.Interfaces
{
	public interface IAssemblyBranchItemViewModel : IAssemblyItemViewModel
	{
		bool HasUnloadedSubassembly { get; }

		bool CanBeTransformed { get; }

		int ChildrenCount { get; }

		AssemblyBranchItemModel AssemblyBranchItemModel { get; }

		ITreeListViewSelectionModel SelectionModel { get; }

		IEnumerable<IAssemblyItemViewModel> GetChildren();

		IEnumerable<IAssemblyItemViewModel> ForceGetChildren();

		IEnumerable<IAssemblyItemViewModel> GetAllChildren(System.Func<IAssemblyItemViewModel, bool> breakCondition = null);

		void NotifyOfSubassemblyCouldBeLoadedChanged();

		void NotifyOfHasProductOccurrenceChanged();

		void NotifyOfNameChanged();

		void NotifyOfLoadingComplete();

		void NotifyOfUnloadedSurfacesStatusChanged();

		void AddChild(AssemblyItemModel assemblyItemModel);

		/// <summary>
		/// Returns a Task so callers can await surface loading.
		/// </summary>
		Task LoadSurfaces();

		void LoadAllChildrenRecursive();
	}
}
