/*
 * 3D packing view model: tracks whether its window is open, opens a results view for a packing
 * model, sets, reads or removes containers, removes orientation display, and updates selected
 * parts from assembly items.
 */
using SpinFire.Geometry.Algorithms.Packing3D;
using SpinFire.Graphics.Models.Packing3D;
using SpinFire.Graphics.Models.Views.Serialization;

namespace SpinFire.Graphics.Interfaces
{
	/// <summary>
	///     3D Packing Part Explorer ViewModel
	/// </summary>
	public interface IPacking3DViewModel
	{
		bool IsPacking3DWindowOpen { get; set; }

		IPackingResultsViewModel OpenPackingResultsDialog(Packing3DModel packing3DModel);

		void RemoveOrientationFromDisplay();

		void RemovePackingContainer();

		/// <summary>
		/// Takes the outer and inner containers together in one call.
		/// </summary>
		void SetContainers(Container outerContainer, Container innerContainer);

		Packing3DContainerModel GetContainers();

		/// <summary>
		///     Sets the UI elements in preview mode
		/// </summary>
		void SetPreviewMode();

		bool CheckIfPackingResultsIsWindowOpen();

		void UpdateSelectedPartsFromAssemblyItems(Packing3DModel packing3DModel, Packing3DGeometryData packing3DGeometryData);
	}
}
