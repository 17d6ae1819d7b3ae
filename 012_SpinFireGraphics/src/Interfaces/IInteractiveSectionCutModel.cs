/*
 * Section cut model: starts or cancels plane dragging, creates plane graphics models, and starts
 * vertex, screen-point or projection-area picks.
 */
namespace SpinFire.Graphics.Interfaces
{
	public interface IInteractiveSectionCutModel
	{
		void EnableDraggingSectionPlane();
		void CancelDraggingSectionPlane();

		IInteractiveSectionPlaneGraphicsModel CreateSectionPlaneGraphicsModel(bool hideMeasurementPopupOnMouseMove);

		void Pick3Vertices();
        void Pick2Vertices();
		void PickScreenPoints();
		void PickScreenOffsetPoints();
		void PickVertex();
		void ProjectionArea();
	}
}
