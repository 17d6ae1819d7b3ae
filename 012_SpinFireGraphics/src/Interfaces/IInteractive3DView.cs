/*
 * 3D view that cancels spin, sets pan-orbit-zoom mode or an operator, and refreshes or reads
 * magnifying glass factors.
 */
namespace SpinFire.Graphics.Interfaces
{
	public interface IInteractive3DView : IInteractiveView
	{
		void CancelSpin();

		void PanOrbitZoomMode();

		void RefreshMagnifyingGlass(double zoomFactor, double viewSizeFactor, bool forceActivation);

		void RefreshMagnifyingGlass();

		void SetOperator();

		bool GetMagnifyingGlassFactorValues(out double zoomFactor, out double viewSizeFactor);
	}
}
