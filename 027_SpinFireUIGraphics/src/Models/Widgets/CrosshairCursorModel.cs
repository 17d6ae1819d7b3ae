/*
 * Draws a crosshair of one vertical and one horizontal line that follows the mouse and snaps to
 * geometry and to earlier picks. Each UpdatePoint call first looks for an arc center under the
 * cursor and remembers new ones as extra snap targets with their own markers. It then looks for a
 * vertex and moves a highlight marker to it. Unless Ctrl is held, it snaps the window x and y
 * separately to stored points. Finally it rebuilds both lines and includes the crosshair into the
 * current view once; Reset, also run on every view change, undoes the inclusion and clears markers
 * and snap points.
 */
using System.Collections.Generic;
using SpinFire.IO.Data.Markups;
using Caliburn.Micro;

using HPS;

using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.Graphics.Utilities;
using SpinFire.Visualize.Utilities;

using SpinFire.UI.Graphics;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Models.Widgets
{
	public class CrosshairCursorModel : ICursorModel
	{
		private readonly IEventAggregator _events;

		/// <summary>
		/// Root segment holding both crosshair lines plus a highlight-marker subsegment and an
		/// arc-center subsegment; it is created once and only included into, or removed from, a
		/// view.
		/// </summary>
		private readonly SegmentKey _segmentKey;

		private readonly HighlightedVertexMarkerModel _highlightedVertexMarkerModel;

		private InteractiveView _interactiveView;

		/// <summary>
		/// Inclusion of the crosshair into the current view; null while not shown, created by
		/// UpdatePoint and deleted by Reset.
		/// </summary>
		private IncludeKey _includeKey;

		private LineKey _lineKey;

		private LineKey _horizontalLineKey;

		private SegmentKey _circularArcsSegmentKey;

		/// <summary>
		/// One marker per remembered arc center, kept in step with CircularArcsSnapPoints so Reset
		/// clears both together.
		/// </summary>
		private List<MarkerKey> _circularArcsMarkerKeys;

		/// <summary>
		/// Normalized-space endpoints: the vertical line runs y from 1 to -1 and the horizontal one
		/// x from 1 to -1; UpdatePoint overwrites only the x of the first and the y of the second.
		/// </summary>
		private Point[] _originalLinePoints;

		private Point[] _originalHorizontalLinePoints;

		private Point[] _editedLinePoints;

		private Point[] _editedHorizontalLinePoints;

		private readonly SegmentKey _markerSegmentKey;

		/// <summary>
		/// Window points recorded by AddPoint and used as snap targets for later cursor positions.
		/// </summary>
		private readonly List<Point> _selectedScreenPoints;

		private readonly List<Point> _circularArcsSnapPoints;

		/// <summary>
		/// Per-axis window distance below which two arc centers count as the same point.
		/// </summary>
		private const float _minimumSelectionDistance = 0.03f;

		protected SegmentKey MarkerSegmentKey => _markerSegmentKey;

		public List<Point> SelectedScreenPoints => _selectedScreenPoints;

		public List<Point> CircularArcsSnapPoints => _circularArcsSnapPoints;

		public InteractiveView InteractiveView
		{
			set
			{
				// Only a different view triggers Reset, discarding the old inclusion and snap
				// points; assigning the same view keeps them.
				if (value != _interactiveView)
				{
					Reset();
					_interactiveView = value;
				}
			}
		}

		/// <summary>
		/// Holding Ctrl turns off snapping to stored points.
		/// </summary>
		private static bool ctrlNotPressed(MouseState mouseState) => !mouseState.GetModifierKeys().Control();

		public void Reset()
		{
			// Nulling the key lets UpdatePoint include the crosshair again on its next call.
			if (_includeKey != null)
			{
				_includeKey.Delete();
				_includeKey = null;
			}

			foreach (MarkerKey markerKey in this._circularArcsMarkerKeys)
			{
				markerKey.Delete();
				markerKey.Dispose();
			}

			this._circularArcsMarkerKeys.Clear();

			SelectedScreenPoints.Clear();
			CircularArcsSnapPoints.Clear();
		}

		/// <summary>
		/// Returns the crosshair position in window coordinates with z 0 and, as side effects,
		/// moves the highlight marker and redraws both lines.
		/// </summary>
		public WindowPoint UpdatePoint(InteractiveView interactiveView, MouseState mouseState)
		{
			// Goes through the setter so a new view resets state; it must run before
			// _interactiveView is used below.
			InteractiveView = interactiveView;

			Point screenPoint = (Point)mouseState.GetLocation();

			// Taken only when the pick also yields a tolerance sphere; the edit point is then
			// replaced by the sphere's center.
			if (OperatorUtilities.ArcSelectPoint(interactiveView.GraphicsView, interactiveView.GraphicsView.GraphicsModel, screenPoint, out SelectionItem hitSelectionItem, out Component entity, out Key circlularArcKey, out ToleranceCylinder? circularArcToleranceCylinder, out ToleranceSphere? circularArcToleranceSphere, out Point[] circularArcPoints, out Point circularArcEditPointAsMarkerPoint, out CalculationType? circularArcSubType) && circularArcToleranceSphere.HasValue)
			{
				ToleranceSphere toleranceSphere = circularArcToleranceSphere.Value;
				circularArcEditPointAsMarkerPoint = ToleranceUtilities.GetToleranceCenter(ref toleranceSphere.Sphere);
				MarkerSegmentKey.SetModellingMatrix(MatrixKit.GetDefault().Translate(circularArcEditPointAsMarkerPoint.x, circularArcEditPointAsMarkerPoint.y, circularArcEditPointAsMarkerPoint.z));
				this._highlightedVertexMarkerModel.IsVisible = true;
				Point circularArcEditPointWindowPoint = interactiveView.GraphicsView.GetWindowPointFromObjectPoint(new ObjectPoint(circularArcEditPointAsMarkerPoint));

				// A center is known when a stored snap point lies within 0.03 on both axes: stored
				// (0.40, 0.10) matches new (0.42, 0.12), but (0.45, 0.12) adds a snap point and a
				// marker.
				bool isNotVisited = true;
				foreach (Point circularArcsSnapPoint in CircularArcsSnapPoints)
				{
					float circularArcsSnapX = circularArcsSnapPoint.x;
					float circularArcsSnapY = circularArcsSnapPoint.y;

					if (System.Math.Abs(circularArcEditPointWindowPoint.x - circularArcsSnapX) < _minimumSelectionDistance && System.Math.Abs(circularArcEditPointWindowPoint.y - circularArcsSnapY) < _minimumSelectionDistance)
					{
						isNotVisited = false;
						break;
					}
				}
				if (isNotVisited)
				{
					CircularArcsSnapPoints.Add(circularArcEditPointWindowPoint);
					this._circularArcsMarkerKeys.Add(this._circularArcsSegmentKey.InsertMarker(circularArcEditPointAsMarkerPoint));
				}
			}
			
			// The marker is shown again only if the vertex pick below succeeds.
			this._highlightedVertexMarkerModel.IsVisible = false;
			if (OperatorUtilities.SelectPoint(interactiveView.GraphicsView, interactiveView.GraphicsView.GraphicsModel, screenPoint, out Point snapPoint2, out OperatorUtilities.PointSelectionData pointSelectionData, out Key selectedCoordinateSystem))
			{
				if (pointSelectionData.PointType == OperatorUtilities.PointType.MidPoint)
				{
					this._highlightedVertexMarkerModel.SetMarkerMidPointData();
				}
				else
				{
					this._highlightedVertexMarkerModel.RemoveMarkerData();
				}
				MarkerSegmentKey.SetModellingMatrix(MatrixKit.GetDefault().Translate(snapPoint2.x, snapPoint2.y, snapPoint2.z));
				this._highlightedVertexMarkerModel.IsVisible = true;
				// The cursor is replaced by the snapped vertex's window position, so the snapping
				// below starts from the vertex.
				screenPoint = interactiveView.GraphicsView.GetWindowPointFromObjectPoint(new ObjectPoint(snapPoint2));
			}

			float adjustedX = screenPoint.x;
			float adjustedY = screenPoint.y;

			// Snap to the snap points
			if (ctrlNotPressed(mouseState))
			{
				// Thresholds shrink to the best difference found, so the nearest candidate per
				// axis wins: cursor x 0.52 and stored x 0.50 differ by 0.02, x becomes 0.50 and
				// the threshold 0.02; later differences are measured from the snapped value.
				float currentMinDiffX = 0.03f;
				float currentMinDiffY = 0.03f;

				// x and y snap independently, so the result may take x from one point and y from
				// another.
				foreach (Point selectedScreenPoint in _selectedScreenPoints)
				{
					float snapX = selectedScreenPoint.x;
					float snapY = selectedScreenPoint.y;

					float diffX = System.Math.Abs(adjustedX - snapX);
					float diffY = System.Math.Abs(adjustedY - snapY);

					if (diffX < currentMinDiffX)
					{
						adjustedX = snapX;
						currentMinDiffX = diffX;
					}
					if (diffY < currentMinDiffY)
					{
						adjustedY = snapY;
						currentMinDiffY = diffY;
					}
				}
				// Arc centers inherit the thresholds left by the picks, so they win only when
				// closer.
				foreach (Point circularArcSnapPoint in CircularArcsSnapPoints)
				{
					float snapX = circularArcSnapPoint.x;
					float snapY = circularArcSnapPoint.y;

					float diffX = System.Math.Abs(adjustedX - snapX);
					float diffY = System.Math.Abs(adjustedY - snapY);

					if (diffX < currentMinDiffX)
					{
						adjustedX = snapX;
						currentMinDiffX = diffX;
					}
					if (diffY < currentMinDiffY)
					{
						adjustedY = snapY;
						currentMinDiffY = diffY;
					}
				}
			}

			// The other coordinates stay at ±1 so the lines span the view.
			_originalLinePoints[0].x = adjustedX;
			_originalLinePoints[1].x = adjustedX;

			_originalHorizontalLinePoints[0].y = adjustedY;
			_originalHorizontalLinePoints[1].y = adjustedY;

			_interactiveView.GraphicsView.KeyPath.ConvertCoordinate(Coordinate.Space.Normalized, _originalLinePoints, Coordinate.Space.World, out _editedLinePoints);
			_interactiveView.GraphicsView.KeyPath.ConvertCoordinate(Coordinate.Space.Normalized, _originalHorizontalLinePoints, Coordinate.Space.World, out _editedHorizontalLinePoints);

			// Replacing from index 0 reuses the existing line keys instead of inserting new ones.
			_lineKey.EditPointsByReplacement(0, _editedLinePoints);
			_horizontalLineKey.EditPointsByReplacement(0, _editedHorizontalLinePoints);

			if (_includeKey == null)
			{
				_includeKey = _interactiveView.GraphicsView.SegmentKey.IncludeSegment(_segmentKey);
			}

			return new WindowPoint(adjustedX, adjustedY, 0f);
		}

		/// <summary>
		/// The view argument is ignored; the point stays a snap target until Reset.
		/// </summary>
		public void AddPoint(InteractiveView interactiveView, WindowPoint windowPoint)
		{
			_selectedScreenPoints.Add((Point)windowPoint);
		}

		public CrosshairCursorModel(IEventAggregator events, Interactive3DCanvas interactive3DCanvas)
		{
			this._events          = events;
			this._selectedScreenPoints = new List<Point>();
			this._circularArcsSnapPoints = new List<Point>();

			RGBAColor editedLineColor = ColorUtilities.RGBAColorFromColor(interactive3DCanvas.Graphics3DModel.MarkupLineColor);

			this._segmentKey = Database.CreateRootSegment();
			this._segmentKey.GetMaterialMappingControl()
					.SetLineColor(editedLineColor)
					.SetMarkerColor(editedLineColor);
			// Nothing in the segment is selectable and only its lines and markers are visible.
			this._segmentKey.GetSelectabilityControl().SetEverything(Selectability.Value.Off);
			this._segmentKey.GetVisibilityControl()
		        .SetEverything(false)
		        .SetLines(true)
		        .SetMarkers(true);

			this._segmentKey.GetDrawingAttributeControl().SetOverlay(HPS.Drawing.Overlay.Default);

			// top to bottom
			_originalLinePoints = new[] { new Point(0f, 1f, 0f), new Point(0f, -1f, 0f) };

			// left to right
			_originalHorizontalLinePoints = new[] { new Point(1f, 0f, 0f), new Point(-1, 0, 0f) };

			_editedLinePoints           = new Point[2];
			_editedHorizontalLinePoints = new Point[2];

			// Both lines start degenerate at the origin until the first UpdatePoint.
			_lineKey           = this._segmentKey.InsertLine(Point.Origin(), Point.Origin());
			_horizontalLineKey = this._segmentKey.InsertLine(Point.Origin(), Point.Origin());
			// The highlight model owns this subsegment, which is placed only through its modelling
			// matrix.
			this._markerSegmentKey = this._segmentKey.Subsegment();
			this._highlightedVertexMarkerModel = new HighlightedVertexMarkerModel(MarkerSegmentKey);

            _circularArcsMarkerKeys = new List<MarkerKey>();

			// Arc-center markers get their own subsegment so the polymarker glyph applies to them
			// alone.
			this._circularArcsSegmentKey = this._segmentKey.Subsegment();
			this._circularArcsSegmentKey.GetMarkerAttributeControl().SetSymbol(SpinFire.Graphics.Utilities.GlyphUtilities.GetName(SpinFire.Graphics.Utilities.GlyphUtilities.Glyph.PolyMarker));
        }
	}
}
