/*
 * Interactive 3D canvas: cancels focus, measurements and zoom window, switches rotate or pan mode,
 * selects views by index, shows measurement panels and physical properties, and exposes the
 * assembly browser.
 */
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Interfaces
{
	public interface IInteractive3DCanvas
	{
		void CancelFocusAndMeasurements();

		void CancelZoomWindow();

		void RotateMode();

		void PanMode();

		void SelectInteractive3DView(int index);

		void ShowMeasurementInformationPanel(string displayNameResourceKey);

		/// <summary>
		/// The gravity center passes by readonly reference; skipOpenShells defaults to false.
		/// </summary>
		void PhysicalProperties(PhysicalProperty property, in Point3D gravityCenter, double surfaceArea,
								bool isVolumeComputed, double volume, double? weight,
								PhysicalPropertiesData.PhysicalPropertiesCalculationData physicalPropertiesCalculationData,
								PhysicalPropertiesData.SelectedMaterial[] selectedMaterials, bool? skipOpenShells = false);

		IBrowser3DAssemblyViewModel Browser3DAssemblyViewModel { get; }
	}
}
