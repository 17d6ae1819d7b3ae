/*
 * Draws a freehand line as a cubic NURBS curve instead of a polyline. DrawLine asks PointUtility
 * for control points derived from the input, builds clamped knots and alternating weights,
 * replaces any earlier curve and keeps a copy of the input. ReplacePoint later uses that copy to
 * recompute the control points near one moved point. A shared round-join pattern, built once in
 * the static constructor, serves as this class's default line pattern.
 */
using System.Collections.Generic;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;

namespace SpinFire.Graphics.Models.Markups.Graphics
{
    public class CurveLine2DGraphicsModel : Line2DGraphicsModel
    {
        #region Private Members
        private const int _degree = 3;
        /// <summary>
        /// A clamped cubic needs this many equal knots at each end of the knot vector.
        /// </summary>
        private const int _knotAdd = _degree + 1;
        /// <summary>
        /// Shared by every instance and filled in the static constructor.
        /// </summary>
        private static readonly DefaultLinePattern _defaultLinePattern;

        #region NURBStuff
        /// <summary>
        /// Copy of the input points from the last successful DrawLine; null before that and after
        /// RemoveLine.
        /// </summary>
        private HPS.Point[] _originalPoints;

        private HPS.NURBSCurveKey _curveKey;
        #endregion 

        private void RestoreDefaultLinePattern()
        {
            // The pattern is defined in the style portfolio first, so the name passed to
            // SetPattern can be found.
            _graphicsModel.StyleManager.PortfolioKey.DefineLinePattern(_defaultLinePattern.LinePatternName, _defaultLinePattern.LinePatternKit);
            _lineAttributeControl.SetPattern(_defaultLinePattern.LinePatternName, _defaultLinePattern.LinePatternOptionsKit);
        }

        static CurveLine2DGraphicsModel()
        {
            HPS.LinePatternKit lineKit = HPS.LinePatternKit.GetDefault(HPS.LinePattern.Default.Solid);
            HPS.LinePatternParallelKit[] parallels;
            lineKit.ShowParallels(out parallels);
            // Keeps the first parallel of the default solid pattern and adds a second parallel
            // with a blank body.
            var parallel0 = parallels[0];

            var parallel1 = new HPS.LinePatternParallelKit();
            parallel1.SetBody(new HPS.BlankLinePatternElement());

            lineKit.SetParallels(new[] { parallel0, parallel1 });

            HPS.LinePatternOptionsKit linePatternOptions = new HPS.LinePatternOptionsKit();
            linePatternOptions.SetJoin(HPS.LinePattern.Join.Round);
            _defaultLinePattern = new DefaultLinePattern() { LinePatternName = "CurveLine2DPattern", LinePatternOptionsKit = linePatternOptions, LinePatternKit = lineKit };
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Uses the round-join pattern instead of unsetting the pattern, so SetParameters without
        /// caps still ends up with it.
        /// </summary>
        protected override void SetDefaultLinePattern()
        {
            RestoreDefaultLinePattern();
        }
        #endregion

        #region Public Methods

        public override void DrawLine(HPS.Point[] points)
        {
            base.DrawLine(points);
            Point2D[] overlayPoints;
            // On failure the method returns without touching any curve already inserted.
            if(!PointUtility.GetOverlayPointsFromSpline(points.ToList2DPoints(), 0, points.Length, out overlayPoints))
                return;

            float[] knots = new float[overlayPoints.Length + _knotAdd];
            for (int i = 0; i < _knotAdd; ++i)
                knots[i] = 0.0f;

            // The knot vector is four 0s, interior values in groups of three, then four 1s;
            // divider is the control-point count minus 3. Example: 10 control points give 14
            // knots, divider 7, and knots 0,0,0,0, 3/7 three times, 6/7 three times, 1,1,1,1. The
            // integer division in (j - _knotAdd) / _degree is what forms the groups of three.
            float divider = knots.Length - _degree * 2 - 1 ;
            for (int j = _knotAdd; j < knots.Length - _knotAdd; ++j)
            {
                knots[j] = ((j - _knotAdd) / _degree + 1) * _degree / divider;
            }

            for (int k = knots.Length - _knotAdd; k < knots.Length; ++k)
                knots[k] = 1f;

            float[] weights = new float[overlayPoints.Length];
            for (int m = 0; m < weights.Length; ++m)
            {
                // Indices 0, 3, 6, ... get weight 1, and the two points between each pair get
                // 0.25.
                weights[m] = (m % _degree) == 0 ? 1.0f : 0.25f;
            }

            // RemoveLine clears _originalPoints, so the copy below has to come after this call.
            RemoveLine();
            _curveKey = _lineSegment.InsertNURBSCurve(_degree, overlayPoints.ToList3DPoints(), weights, knots, 0.0f, 1.0f);

            _originalPoints = new HPS.Point[points.Length];
            points.CopyTo(_originalPoints, 0);
        }

        public void RemoveLine()
        {
            if (_curveKey != null)
            {
                _curveKey.Delete();
                _curveKey.Dispose();
                _curveKey = null;
                _originalPoints = null;
            }
        }

        /// <summary>
        /// Replaces in line
        /// </summary>
        public override void ReplacePoint(ulong index, HPS.Point point)
        {//we need immediate access to the point values down below and the key is an opaque, abstract layer
            // Requires an earlier successful DrawLine, since _originalPoints is null otherwise.
            _originalPoints[index] = point;
            // Recomputes from the point before the moved one, over at most three input points.
            // Example: index 2 gives offset 1, and replacement starts at control point 1×3 − 1 =
            // 2; index 0 or 1 gives offset 0 and starts at 0.
            int offset = (index == 0) ? 0 : (int)index - 1;
            int count = _originalPoints.Length - offset;
            Point2D[] overlayPoints;
            if (PointUtility.GetOverlayPointsFromSpline(_originalPoints.ToList2DPoints(), offset, 
                System.Math.Min(_degree, count), out overlayPoints))
            {
                ulong replacedIndex = (ulong)((offset == 0) ? 0 : offset * _degree - 1);
                HPS.Point[] replacePoints = overlayPoints.ToList3DPoints();
                _curveKey.EditPointsByReplacement(replacedIndex, replacePoints);                
            }
        }

        public override void Dispose()
        {
            // base.Dispose deletes the line segment that holds the curve, so the key is only
            // dropped here.
            base.Dispose();
            _curveKey = null;
        }
        #endregion

        public CurveLine2DGraphicsModel(GraphicsModel graphicsModel, HPS.SegmentKey markupSegment) : base(graphicsModel, markupSegment)
        {
            _lineSegment.GetCurveAttributeControl().SetViewDependent(true);

            RestoreDefaultLinePattern();
        }
    }
}
