/*
 * Shows an angle widget in a 3D view while rotating about an origin: a radius line to the start, a
 * line from origin to cursor, a marker on the circle through the start, and a filled pie slice for
 * the current angle. Show fixes the origin, radius and arc axes. Each Update moves the cursor
 * point and rebuilds the arc line and polygon. Hide deletes every key.
 */
using HPS;

using System;

using System.Collections.Generic;

using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Models.Widgets
{
	public class RotationWidgetModel
	{
		/// <summary>
		/// Largest angle covered by one arc segment.
		/// </summary>
		private const float _angleStepInRadian = 0.087266f;

		private readonly SegmentKey _segmentKey;

		private Point _begin;
		private Point _origin;
		private Point _originalWToH;
		private Point _HToW;

		private float _radius;
		private Vector _uniDirectionalXAxis;
		private Vector _uniDirectionalYAxis;

		private IncludeKey _includeKey;

		private LineKey _beginLineKey;
		private LineKey _wToHLineKey;
		private LineKey _hToWLineKey;
		private LineKey _arcLineKey;

		private PolygonKey _polygonKey;

		private MarkerKey _beginMarkerKey;
		private MarkerKey _HToWMarkerKey;

		/// <summary>
		/// Returns the origin followed by arc points from the x axis through arcAngle radians. For
		/// 0.5, (int)5.73+1 gives 6 segments of about 0.0833 each, so seven arc points plus the
		/// origin. A negative angle keeps the count from Abs but sweeps the other way, and 0 gives
		/// two identical points.
		/// </summary>
		private Point[] GetArcKeyPoints(float arcAngle)
		{
			List<Point> arcKeyPoints = new List<Point> { _origin };

			int nArcSegmentsCount = (int) Math.Abs(arcAngle / _angleStepInRadian) + 1;
			double angleStepInRadian = arcAngle / nArcSegmentsCount;
			double arcAngleVisiter = 0.0;
			for (int i = 0; i <= nArcSegmentsCount; i++)
			{
				float x = (float) Math.Cos(arcAngleVisiter);
				float y = (float) Math.Sin(arcAngleVisiter);
				// The axes are half the start offset and its cross product with the world axis, so
				// the arc radius is half the origin-to-start distance when worldAxis is a unit
				// vector perpendicular to it.
				arcKeyPoints.Add(_origin + x * _uniDirectionalXAxis + y * _uniDirectionalYAxis);
				arcAngleVisiter += angleStepInRadian;
			}

			return arcKeyPoints.ToArray();
		}

		public RotationWidgetModel(SegmentKey graphicsSegment)
		{
			this._segmentKey = graphicsSegment;
		}

		public void Show(Interactive3DView interactive3DView, Point startPoint, Point originPoint, Vector worldAxis)
		{
			_begin = _originalWToH = _HToW = startPoint;
			_origin = originPoint;

			// The circle marker stays at this distance from the origin.
			_radius = (_origin - _begin).Length();

			_uniDirectionalXAxis = 0.5f * (_begin - _origin);
			_uniDirectionalYAxis = worldAxis.Cross(_uniDirectionalXAxis);

			_beginMarkerKey = this._segmentKey.InsertMarker(_begin);
			_HToWMarkerKey = this._segmentKey.InsertMarker(_originalWToH);

			_beginLineKey = this._segmentKey.InsertLine(_origin, _begin);
			_arcLineKey = this._segmentKey.InsertLine(_origin, _HToW);

			_wToHLineKey = this._segmentKey.InsertLine(_begin, _HToW);
			// Stays degenerate until the first Update replaces it with the arc.
			_hToWLineKey = this._segmentKey.InsertLine(_begin, _originalWToH);

			_polygonKey = this._segmentKey.InsertPolygon(new[] { _begin, _origin, _originalWToH });

			_includeKey = interactive3DView.Graphics3DView.SegmentKey.IncludeSegment(this._segmentKey);

			this._segmentKey.GetVisibilityControl()
					.SetFaces(true)
					.SetLines(true)
					.SetMarkers(true);
		}

		public void Update(Vector offset, float currentAngle)
		{
			_HToW += offset;

			// Projects the cursor direction onto the circle: radius 2 and cursor (0,5,0) from the
			// origin give (0,2,0).
			Vector toCursorUnitVector = (_HToW - _origin).Normalize();

			_originalWToH = _origin + _radius * toCursorUnitVector;
			_HToWMarkerKey.SetPoint(_originalWToH);

			_arcLineKey.EditPointsByReplacement(1, new[] { _HToW });
			_wToHLineKey.EditPointsByReplacement(0, new[] { _originalWToH, _HToW });

			// The arc line and polygon change point count, so they are deleted and reinserted
			// rather than edited.
			_hToWLineKey.Delete();
			_polygonKey.Delete();

			var arcKeyPoints = GetArcKeyPoints(currentAngle);
			_hToWLineKey = this._segmentKey.InsertLine(arcKeyPoints);
			_polygonKey  = this._segmentKey.InsertPolygon(arcKeyPoints);
		}

		public void Hide()
		{
			this._segmentKey.GetVisibilityControl().SetEverything(false);

			_includeKey.Delete();
			_beginMarkerKey.Delete();
			_HToWMarkerKey.Delete();
			_beginLineKey.Delete();
			_wToHLineKey.Delete();
			_arcLineKey.Delete();
			_hToWLineKey.Delete();
			_polygonKey.Delete();
		}
	}
}
