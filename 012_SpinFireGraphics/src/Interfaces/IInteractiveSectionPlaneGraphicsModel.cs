/*
 * Section plane graphics built on grip points, initialized with axis segments or normals; maps
 * grip markers to indices, tracks hover and selection, moves or reverses grips, and shows a
 * measurement popup.
 */
using HPS;

namespace SpinFire.Graphics.Interfaces
{
	public interface IInteractiveSectionPlaneGraphicsModel
	{
		void Initialize(SegmentKey segmentKey, Point[] gripPoints, SegmentKey xAxisSegment, SegmentKey yAxisSegment, RGBAColor axisColor);

		void Initialize(SegmentKey segmentKey, Point[] gripPoints, Vector[] normals);

		int GripIndex(MarkerKey selectedGrip);

		bool OnMouseOver(MarkerKey selectedMarker, Graphics3DView graphics3DView, Plane plane);

		void UpdateSelectedGrip(MarkerKey selectedMarker);

		void ShowMeasurementPopup(Plane plane);

		void CleanGrips();

		void ReverseGrips();

		void UpdateGripPoint(Point gripPoint, int index);

		bool IsGripSelected();
	}
}
