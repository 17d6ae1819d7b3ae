/*
 * Draws a polyline with optional start and end circle markers, keeping every style setting in a
 * field so it can be given before or after the line exists. Setters store the value and write it
 * at once if the line's child segment already exists. Draw creates that segment on first use,
 * under the segment passed to the constructor, and applies every stored setting. Later Draw calls
 * edit the same line's points in place and move the circles to the first and last points. Remove
 * drops the line and hides the circles but keeps the segment, while Dispose deletes everything.
 */
using HPS;
using SpinFire.Graphics.Utilities;

namespace SpinFire.Graphics.Models.Markups.Graphics
{
    public class UniversalLineModel
    {
        /// <summary>
        /// Parent segment from the constructor; used only to create the line segment.
        /// </summary>
        private readonly SegmentKey _markupLinesSegmentKey;
        private SegmentKey _lineSegmentKey;
        private LineKey _lineKey;

        /// <summary>
        /// Point count from the last Draw; it decides between replacing points and deleting then
        /// inserting them.
        /// </summary>
        private int _lastSuppliedPointsCount;

        private string _pattern;
        /// <summary>
        /// Null means this segment leaves the weight unset.
        /// </summary>
        private float? _weight;
        private RGBAColor? _color;
        /// <summary>
        /// Null means no circle at that end; a value makes Draw or the setter build one.
        /// </summary>
        private CircleWithCircleMarkerModel.Parameters? _startCircleParameters;
        private CircleWithCircleMarkerModel.Parameters? _endCircleParameters;
        private CircleWithCircleMarkerModel _startCircleModel;
        private CircleWithCircleMarkerModel _endCircleModel;
        /// <summary>
        /// Set to pixels in the constructor and changed only through SetWeight.
        /// </summary>
        private Line.SizeUnits _weightUnits;

        public void SetPattern(string linePattern)
        {
            // The same pattern, including null to null, does nothing.
            if (_pattern == linePattern)
            {
                return;
            }

            _pattern = linePattern;
            ApplyPattern();
        }

        public void UnsetPattern()
        {
            if (_pattern != null)
            {
                _pattern = null;
                // Only clears the pattern when one was set; nothing is cleared if Draw has not yet
                // created the segment.
                _lineSegmentKey?.GetLineAttributeControl().UnsetPattern();
            }
        }

        public void SetWeight(float lineWeight, Line.SizeUnits sizeUnits = Line.SizeUnits.Pixels)
        {
            // The call is skipped only when both value and units match, so a change of units alone
            // reapplies the weight.
            if (_weight == lineWeight && _weightUnits == sizeUnits)
            {
                return;
            }

            _weight = lineWeight;
            _weightUnits = sizeUnits;
            if (_weight != null)
            {
                ApplyWeight();
                return;
            }

            _lineSegmentKey.GetLineAttributeControl().UnsetWeight();
        }

        public void UnsetWeight()
        {
            if (_weight != null)
            {
                _weight = null;
                _lineSegmentKey?.GetLineAttributeControl().UnsetWeight();
            }
        }

        public void SetLineColor(RGBAColor lineColor)
        {
            if (_color != lineColor)
            {
                _color = lineColor;
                if (_color != null)
                {
                    ApplyColor();
                    return;
                }

                _lineSegmentKey.GetMaterialMappingControl().UnsetLineColor();
            }
        }

        public void UnsetLineColor()
        {
            if (_color != null)
            {
                _color = null;
                _lineSegmentKey?.GetMaterialMappingControl().UnsetLineColor();
            }
        }

        public void SetStartCircle(CircleWithCircleMarkerModel.Parameters? lineStartCircleParameters)
        {
            // Equals compares parameter values, so equal parameters keep the existing circle. New
            // parameters rebuild it through ApplyStartCircle, and null removes it.
            if (!Equals(_startCircleParameters, lineStartCircleParameters))
            {
                _startCircleParameters = lineStartCircleParameters;
                if (_startCircleParameters != null)
                {
                    ApplyStartCircle();
                    return;
                }

                RemoveStartCircle();
            }
        }

        public void UnsetStartCircle()
        {
            if (_startCircleParameters != null)
            {
                _startCircleParameters = null;
                RemoveStartCircle();
            }
        }

        public void SetEndCircle(CircleWithCircleMarkerModel.Parameters? lineEndCircleParameters)
        {
            if (!Equals(_endCircleParameters, lineEndCircleParameters))
            {
                _endCircleParameters = lineEndCircleParameters;
                if (_endCircleParameters != null)
                {
                    ApplyEndCircle();
                    return;
                }

                RemoveEndCircle();
            }
        }

        public void UnsetEndCircle()
        {
            if (_endCircleParameters != null)
            {
                _endCircleParameters = null;
                RemoveEndCircle();
            }
        }

        private void ApplyPattern()
        {
            if (_lineSegmentKey != null && _pattern != null)
            {
                _lineSegmentKey.GetLineAttributeControl().SetPattern(_pattern);
            }
        }

        private void ApplyWeight()
        {
            if (_lineSegmentKey != null && _weight != null)
            {
                _lineSegmentKey.GetLineAttributeControl().SetWeight((float) _weight, _weightUnits);
            }
        }

        private void ApplyColor()
        {
            if (_lineSegmentKey != null && _color != null)
            {
                _lineSegmentKey.GetMaterialMappingControl().SetLineColor((RGBAColor) _color);
            }
        }

        public void ApplyStartCircle()
        {
            // Nothing is built before Draw creates the segment; Draw calls this later. Any
            // existing circle is disposed first, so only one start circle exists.
            if (_lineSegmentKey != null && _startCircleParameters.HasValue)
            {
                RemoveStartCircle();
                _startCircleModel = new CircleWithCircleMarkerModel(_lineSegmentKey, _startCircleParameters.Value);
                _startCircleModel.Draw(Selectability.Value.On);
            }
        }

        public void ApplyEndCircle()
        {
            if (_lineSegmentKey != null && _endCircleParameters.HasValue)
            {
                RemoveEndCircle();
                _endCircleModel = new CircleWithCircleMarkerModel(_lineSegmentKey, _endCircleParameters.Value);
                _endCircleModel.Draw(Selectability.Value.On);
            }
        }

        public void Draw(Point[] points)
        {
            if (_lineSegmentKey == null)
            {
                _lineSegmentKey = _markupLinesSegmentKey.Subsegment();
                // Everything is hidden and then the lines setting is unset, so line visibility
                // comes from the parent segments. The circles turn their own markers on.
                _lineSegmentKey.GetVisibilityControl().SetEverything(false).UnsetLines();

                // Settings given before the first Draw are applied here.
                ApplyPattern();
                ApplyWeight();
                ApplyColor();

                SetDepthRange();
            }

            //draw the line points
            if (_lineKey == null)
            {
                _lineKey = _lineSegmentKey.InsertLine(points);
            }
            else
            {
                // Example: a first Draw with 2 points inserts the line. A second with 2 points
                // replaces both in place. A third with 4 deletes the 2 old points from index 0 and
                // inserts the 4 new ones.
                if (points.Length == _lastSuppliedPointsCount)
                {
                    _lineKey.EditPointsByReplacement(0, points);
                }
                else
                {
                    _lineKey.EditPointsByDeletion(0, (uint) _lastSuppliedPointsCount);
                    _lineKey.EditPointsByInsertion(0, points);
                }
            }

            // Stored only after editing, because the deletion above needs the old count.
            _lastSuppliedPointsCount = points.Length;

            //draw the circles
            if (_startCircleModel == null)
            {
                // Circles whose parameters were set before the segment existed are created here.
                ApplyStartCircle();
            }

            if (_startCircleModel != null)
            {
                // A translation from the default matrix replaces any earlier placement, so each
                // Draw moves the circle to points[0].
                _startCircleModel.CircleSegment.SetModellingMatrix(
                    MatrixKit.GetDefault().Translate(points[0].x, points[0].y, points[0].z));
                // Markers are turned back on here because Remove turns them off.
                _startCircleModel.CircleSegment.GetVisibilityControl().SetMarkers(true);
            }

            if (_endCircleModel == null)
            {
                ApplyEndCircle();
            }

            if (_endCircleModel != null)
            {
                // The end circle follows the last point; with a single point it sits where the
                // start circle is.
                _endCircleModel.CircleSegment.SetModellingMatrix(
                    MatrixKit.GetDefault().Translate(points[points.Length - 1].x, points[points.Length - 1].y,
                        points[points.Length - 1].z));
                _endCircleModel.CircleSegment.GetVisibilityControl().SetMarkers(true);
            }
        }

        public void SetDepthRange()
        {
            DepthRangeUtilities.SetZDepth(_lineSegmentKey, 0.0031f);
        }

        public void UnsetDepthRange()
        {
            MarkupUtilities.UnsetZDepth(_lineSegmentKey);
        }

        private void RemoveStartCircle()
        {
            if (_startCircleModel != null)
            {
                _startCircleModel.Dispose();
                _startCircleModel = null;
            }
        }

        private void RemoveEndCircle()
        {
            if (_endCircleModel != null)
            {
                _endCircleModel.Dispose();
                _endCircleModel = null;
            }
        }

        /// <summary>
        /// The line key is deleted and the circles hidden, but the segment, circles and stored
        /// settings stay. The next Draw therefore inserts a new line with the same look.
        /// </summary>
        public void Remove()
        {
            if (_startCircleModel != null)
            {
                _startCircleModel.CircleSegment.GetVisibilityControl().SetMarkers(false);
            }

            if (_endCircleModel != null)
            {
                _endCircleModel.CircleSegment.GetVisibilityControl().SetMarkers(false);
            }

            if (_lineKey != null)
            {
                _lineKey.Delete();
                _lineKey = null;
            }
        }

        public void SetVisible(bool isVisible)
        {
            _startCircleModel?.SetVisible(isVisible);
            _endCircleModel?.SetVisible(isVisible);
            // Only the segment's line visibility is set here; the circles use their own
            // SetVisible.
            _lineSegmentKey?.GetVisibilityControl().SetLines(isVisible);
        }

        public void Dispose()
        {
            // The circles are disposed before the segment they were created in is deleted.
            RemoveStartCircle();
            RemoveEndCircle();
            Remove();
            if (_lineSegmentKey != null)
            {
                _lineSegmentKey.Delete();
                _lineSegmentKey = null;
            }
        }

        public UniversalLineModel(SegmentKey segmentKey)
        {
            _markupLinesSegmentKey = segmentKey;
            _weightUnits = Line.SizeUnits.Pixels;
        }
    }
}
