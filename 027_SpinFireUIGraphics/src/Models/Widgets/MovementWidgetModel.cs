/*
 * Shows a drag widget in a 3D view: markers, edit lines and a filled quadrilateral built from a
 * fixed start point, a moved shaft point and a handle. Show must come before Update and Hide
 * because it creates every key they use. Update shifts the stored points and edits the lines in
 * place. Hide hides the segment and deletes all keys and the view inclusion.
 */
using HPS;

using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Models.Widgets
{
	public class MovementWidgetModel
	{
		private readonly SegmentKey _segmentKey;

		private Point _start;
		private Point _yShaftOriginal;
		private Point _consHandleOriginal;
		private Point _consHandle;
		private Point _xShaft;
		private Point _xShaftOriginal;

		private IncludeKey _includeKey;

		private MarkerKey _xStartMarkerKey;
		private MarkerKey _yStartMarkerKey;
		private LineKey _yShaftEditLineKey;
		private LineKey _consHandleEditLineKey;
		private LineKey _yShaftLineKey;
		private LineKey _xShaftLineKey;

		private PolygonKey _polygonKey;

		public MovementWidgetModel(SegmentKey graphicsSegment)
		{
			this._segmentKey = graphicsSegment;
		}

		public void Show(Interactive3DView interactive3DView, Point startPoint)
		{
			// All six points start at the click, so every line and the polygon begin degenerate.
			_start = _yShaftOriginal = _consHandleOriginal = _consHandle = _xShaft = _xShaftOriginal = startPoint;

			_xStartMarkerKey = this._segmentKey.InsertMarker(_start);
			_yStartMarkerKey = this._segmentKey.InsertMarker(_yShaftOriginal);

			_yShaftEditLineKey = this._segmentKey.InsertLine(_start, _yShaftOriginal);
			_consHandleEditLineKey = this._segmentKey.InsertLine(_consHandleOriginal, _consHandle);
			_xShaftLineKey = this._segmentKey.InsertLine(_start, _xShaftOriginal);

			_yShaftLineKey = this._segmentKey.InsertLine(_yShaftOriginal, _xShaft);

			_polygonKey = this._segmentKey.InsertPolygon(new[] { _start, _yShaftOriginal, _consHandleOriginal, _consHandle });

			_includeKey = interactive3DView.Graphics3DView.SegmentKey.IncludeSegment(this._segmentKey);

			this._segmentKey.GetVisibilityControl()
					.SetFaces(true)
					.SetLines(true)
					.SetMarkers(true);
		}

		public void Update(Vector offset, Vector delta)
		{
			// The handle moves by a third of the difference: offset (1,0,0) and delta (0,3,0) give
			// (-0.33,0.99,0).
			Vector consHandleOffset = 0.33f * (delta - offset);

			// Points are changed in place, so vectors from repeated calls add up; _start never
			// moves.
			_yShaftOriginal += offset;
			_consHandleOriginal += offset + consHandleOffset;
			_consHandle += consHandleOffset;
			_xShaft += delta;
			// Same as adding delta minus offset.
			_xShaftOriginal -= offset - delta;

			_yStartMarkerKey.SetPoint(_yShaftOriginal);

			// Replacing index 1 keeps the start point as the first vertex.
			_yShaftEditLineKey.EditPointsByReplacement(1, new[] { _yShaftOriginal });
			_consHandleEditLineKey.EditPointsByReplacement(0, new[] { _consHandleOriginal, _consHandle });
			
			_xShaftLineKey.EditPointsByReplacement(1, new[] { _xShaftOriginal });
			_yShaftLineKey.EditPointsByReplacement(0, new[] { _yShaftOriginal, _xShaft });

			// The polygon is recreated on every call instead of being edited.
			_polygonKey.Delete();
			_polygonKey = this._segmentKey.InsertPolygon(new[] { _start, _yShaftOriginal, _consHandleOriginal, _consHandle });
		}

		public void Hide()
		{
			this._segmentKey.GetVisibilityControl().SetEverything(false);

			_includeKey.Delete();
			_xStartMarkerKey.Delete();
			_yStartMarkerKey.Delete();
			_yShaftEditLineKey.Delete();
			_consHandleEditLineKey.Delete();
			_yShaftLineKey.Delete();
			_xShaftLineKey.Delete();

			_polygonKey.Delete();
		}
	}
}
