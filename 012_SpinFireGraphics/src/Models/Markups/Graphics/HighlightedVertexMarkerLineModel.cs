using System.Collections.Generic;
using HPS;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Utilities;
using static SpinFire.Graphics.Utilities.OperatorUtilities;

namespace SpinFire.Graphics.Models.Markups.Graphics
{
    /// <summary>
    /// A marker line model used for HighlightedVertexMarkerModels
    /// </summary>
    public class HighlightedVertexMarkerLineModel : HighlightedVertexMarkerModel
    {
        private readonly SegmentKey mParentHighlightSegmentKey;
        private SegmentKey _lineSegment;
        private LineKey _markerLine;
        private SegmentKey _markerIconsArcCenterSegment;
        private Key _arcCenterMarkersSegmentKey;

        /// <summary>
        /// A list of the Arc Centers already present
        /// </summary>
        private List<Point> _arcCenterMarkerList;

        /// <summary>
        /// A dictionary containing the marker of an Arc as a key, and the points of the Arc as a Point[]
        /// </summary>
        private Dictionary<MarkerKey, Point[]> _arcCenterMarkerDictionary;

        /// <summary>
        /// Inserts the marker line segment into the main _markerSegment
        /// </summary>
        private void InsertMarkerLineSegment()
        {
            // The line lives in its own subsegment so its visibility, style and depth can be set
            // apart from the shared marker in MarkerSegmentKey.
            _lineSegment = MarkerSegmentKey.Subsegment();
            // Everything starts hidden; SetLineVisible later turns on only lines, so nothing else
            // placed here ever shows.
            _lineSegment.GetVisibilityControl().SetEverything(false);
            _lineSegment.GetStyleControl().PushNamed(StyleManager.Style.HighlightedEdge.ToName());

            // A placeholder line with two origin points keeps a LineKey to edit; SetPoints later
            // replaces its points instead of inserting new geometry.
            _markerLine = _lineSegment.InsertLine(Point.Origin(), Point.Origin());
            // Small depth offset so the guide line draws over the model edges it follows.
            DepthRangeUtilities.SetZDepth(_lineSegment, 0.00002f);
        }


        /// <summary>
        /// Delete the shared marker 
        /// </summary>
        protected override void DeleteSharedMarker()
        {
            // Base cleanup runs first, then the keys owned here are released.
            base.DeleteSharedMarker();

            if (_markerLine != null)
            {
                _markerLine.Dispose();
                // The line key is disposed before its segment, and both are set to null so a
                // repeated call skips this block.
                _lineSegment.Dispose();
                _markerLine = null;
                _lineSegment = null;
            }
            if (_arcCenterMarkersSegmentKey != null)
            {
                // Deleting the include key only detaches the arc centre segment from the parent;
                // the root segment itself is deleted below.
                _arcCenterMarkersSegmentKey.Delete();
                _arcCenterMarkersSegmentKey.Dispose();
                _arcCenterMarkersSegmentKey = null;
            }
            if (_markerIconsArcCenterSegment != null)
            {
                _markerIconsArcCenterSegment.Delete();
                _markerIconsArcCenterSegment.Dispose();
                _markerIconsArcCenterSegment = null;
            }
            // The collections are set to null here, so MarkerAtArcCenter, Reset and
            // SetPointsFromPointSelectionData will throw if called after this.
            _arcCenterMarkerList = null;
            _arcCenterMarkerDictionary = null;
        }

        /// <summary>
        /// Inserts an Arc Center Marker into the main _markerSegment, using points from an arc
        /// </summary>
        /// <param name="arcCenter"></param>
        /// <param name="points"></param>
        public void MarkerAtArcCenter(Point arcCenter, Point[] points)
        {
            // Centres within 1e-05 of one already stored count as duplicates, so each arc gets at
            // most one marker.
            foreach (Point t in _arcCenterMarkerList)
            {
                if (Math3DUtilities.Equal(t, arcCenter, 1e-05))
                {
                    return;
                }
            }
            _arcCenterMarkerList.Add(arcCenter);

            //center the points at the arc center
            for (int i = 0; i < points.Length; i++)
            {
                // Changes the caller's array in place: each point becomes an offset from the
                // centre, e.g. (5,2,0) with centre (4,2,0) becomes (1,0,0).
                points[i] = new Point(points[i] - arcCenter);
            }

            var markerKey = _markerIconsArcCenterSegment.InsertMarker(arcCenter);
            // The offset points are stored under the marker key, so a later pick of that marker
            // can look up its arc in SetPointsFromPointSelectionData.
            _arcCenterMarkerDictionary.Add(markerKey, points);
        }

        /// <summary>
        /// Adds all the arc center markers to the view
        /// </summary>
        public void AddArcCentersToView()
        {
            // The include key is kept so repeat calls do not include the segment twice, and so the
            // include can be removed later.
            if (_arcCenterMarkersSegmentKey == null)
            {
                _arcCenterMarkersSegmentKey = mParentHighlightSegmentKey.IncludeSegment(_markerIconsArcCenterSegment);
            }
        }

        /// <summary>
        ///  Removes all the arc center markers from the view
        /// </summary>
        public void RemoveArcCentersFromView()
        {
            if (_arcCenterMarkersSegmentKey != null)
            {
                _arcCenterMarkersSegmentKey.Delete();
                _arcCenterMarkersSegmentKey.Dispose();
                _arcCenterMarkersSegmentKey = null;
            }
        }

        /// <summary>
        /// Toggle the visibility of the marker line 
        /// </summary>
        /// <param name="isVisible"></param>
        public void SetLineVisible(bool isVisible)
        {
            _lineSegment
                .GetVisibilityControl()
                .SetLines(isVisible);
        }

        /// <summary>
        /// Set the points of the Marker Line
        /// </summary>
        /// <param name="points"></param>
        public void SetPoints(Point[] points)
        {
            _markerLine.SetPoints(points);
        }

        /// <summary>
        /// Given any build data, set the Markers of the Marker Line
        /// </summary>
        /// <param name="pointSelectionData">The build data of the selected point</param>
        /// <param name="setArcCenterPoint">True if you want to give Arc Points an automatically generated Arc Center</param>
        public void SetMarkersFromPointSelectionData(PointSelectionData pointSelectionData, bool setArcCenterPoint)
        {
            // Only the last case clears the marker data; ArcPoint also reaches it and is then
            // handled below.
            switch (pointSelectionData.PointType)
            {
                case PointType.MidPoint:
                    SetMarkerMidPointData();
                    break;
                case PointType.ArcCenter:
                    SetMarkerCenterPointData();
                    break;
                case PointType.Drawing:
                    SetMarkerDrawingPointData();
                    break;
                default:
                    RemoveMarkerData();
                    break;
            }

            if (setArcCenterPoint && pointSelectionData.PointType == PointType.ArcPoint)
            {
                // EdgePoints is copied with ToArray, so the in-place offset in MarkerAtArcCenter
                // leaves the source list unchanged.
                MarkerAtArcCenter(pointSelectionData.CenterPoint, pointSelectionData.EdgePoints.ToArray());
            }
        }

        /// <summary>
        /// Given a PointSelectionData, set the points of the Marker Line
        /// </summary>
        /// <param name="pointSelectionData">The build data of the selected point</param>
        /// <param name="selectionPoint">The actual selection point</param>
        public void SetPointsFromPointSelectionData(PointSelectionData pointSelectionData, Point selectionPoint)
        {
            Point[] points = null;
            if (pointSelectionData.PointType == PointType.Midpoint)
            {
                if (pointSelectionData.EdgePoints != null)
                {
                    points = pointSelectionData.EdgePoints.ToArray();
                }
            }
            else if (pointSelectionData.PointType == PointType.ArcCenter)
            {
                // TryGetValue leaves points null when the marker key is unknown, and then the line
                // is left as it was.
                _arcCenterMarkerDictionary.TryGetValue(pointSelectionData.MarkerKey, out points);
            }

            if (points != null)
            {
                if (pointSelectionData.PointType == PointType.Midpoint)
                {
                    // Midpoint edges are stored in world space, so they are shifted to be relative
                    // to the selection point; arc points were already made relative to their
                    // centre.
                    for (int i = 0, pointsLength = points.Length; i < pointsLength; i++)
                        points[i] = new Point(points[i] - selectionPoint);
                }
                SetPoints(points);
            }
        }

        /// <summary>
        /// Remove all the points from the marker line, hide it and remove all arc center markers
        /// </summary>
        public void Reset()
        {
            SetLineVisible(false);
            IsVisible = false;
            // Deletes each arc centre marker from the scene before the lookup tables are emptied,
            // so the two never get out of step.
            foreach (var markerKey in _arcCenterMarkerDictionary.Keys)
            {
                markerKey.Delete();
                markerKey.Dispose();
            }
            _arcCenterMarkerDictionary.Clear();
            _arcCenterMarkerList.Clear();
        }

        /// <summary>
        /// Constructs the line marker model
        /// </summary>
        /// <param name="targetSegmentKey"> Main Marker Segment</param>
        /// <param name="parentHighlightSegmentKey"> Main Parent Segment</param>
        public HighlightedVertexMarkerLineModel(SegmentKey targetSegmentKey, SegmentKey parentHighlightSegmentKey) :
            base(targetSegmentKey)
        {
            mParentHighlightSegmentKey = parentHighlightSegmentKey;

            InsertMarkerLineSegment();

            _arcCenterMarkerDictionary = new Dictionary<MarkerKey, Point[]>();
            _arcCenterMarkerList = new List<Point>();

            // A root segment, not a child of the marker segment; it only shows in the view while
            // it is included under the parent highlight segment.
            _markerIconsArcCenterSegment = Database.CreateRootSegment();
            _markerIconsArcCenterSegment.GetVisibilityControl().SetMarkers(true);
            _markerIconsArcCenterSegment.GetSelectabilityControl().SetMarkers(Selectability.Value.ForceOn);
            _markerIconsArcCenterSegment.GetMarkerAttributeControl()
                 .SetSymbol(GlyphUtilities.GetName(GlyphUtilities.Glyph.Circle))
                .SetSize(6f, Marker.SizeUnits.Pixels);
            // Negative displacement pulls the centre markers toward the viewer so they are not
            // hidden by the surface they sit on.
            _markerIconsArcCenterSegment.GetDrawingAttributeControl().SetGeneralDisplacement(true, -2);
            _markerIconsArcCenterSegment.GetMaterialMappingControl().SetMarkerColor(ColorUtilities.RGBA.Black);
            // The user data marks this segment so picks on its markers can be recognised as arc
            // centre markers.
            _markerIconsArcCenterSegment.SetUserData((System.IntPtr) 0, MarkupUtilities.MarkerCenterPointSignature);
        }
    }
}
