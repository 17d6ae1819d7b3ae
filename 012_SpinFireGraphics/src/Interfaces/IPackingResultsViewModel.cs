/*
 * Packing results view holding a packing model, refreshing data and parts list, setting a slider,
 * and closing.
 */
using SpinFire.Graphics.Models.Packing3D;

namespace SpinFire.Graphics.Interfaces
{
	public interface IPackingResultsViewModel
	{
		Packing3DModel Packing3DModel { get; set; }

		void UpdateResultsData();

		void ChangePartsList();

		void SetSliderValue(int value);

		void Close(bool resetGeometryDataToDefault = false);
	}
}
