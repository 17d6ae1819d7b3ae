/*
 * One node of the assembly tree view: links to its model, parent and branch, exposes name, display
 * texts and a nullable checked state, offers BeginUpdate and EndUpdate, and takes display-setting
 * notifications.
 */
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Graphics.Interfaces
{
	public interface IAssemblyItemViewModel
	{
		IAssemblyBranchItemViewModel AssemblyBranchItemViewModel { get; }

		AssemblyItemModel AssemblyItemModel { get; }

		IAssemblyItemViewModel Parent { get; }

		string Name { get; set; }

		string ShowOrHideText { get; }

		string ShowOnlyText { get; }

		bool? IsChecked { get; }

		bool IsSelected { get; }

		void AddToHeldNotificationItems();

		void BeginUpdate();

		void EndUpdate();

		void NotifyOfIsCheckedChanged();

		void NotifyOfCutMaterialChanged();

		void NotifyOfDisplayPointsChanged();

		void NotifyOfDisplayWireframeChanged();

		void NotifyOfDisplaySurfacesAndSolidsChanged();

		void Remove();
	}
}
