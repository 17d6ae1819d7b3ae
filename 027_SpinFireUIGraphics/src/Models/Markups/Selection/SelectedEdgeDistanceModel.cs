/*
 * Picks an edge such as a circle or arc and derives a distance and a plane normal from its points.
 * SelectEdge asks OperatorUtilities.SelectEdge to fill the edge location, compressed point set,
 * edge points, selection point and calculation type. On success, ProcessEdgeAndUpdateDistance fits
 * a plane to the edge points to get Normal and computes Distance through Math3DUtilities from the
 * selected component. On a miss, Distance, Normal and CalculationType are reset to 0, a zero
 * vector and null. The protected fields and the processing step let a subclass swap in a different
 * selection call and keep the rest.
 */
using System;
using HPS;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;
using SpinFire.Visualize.Utilities;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
	internal class SelectedEdgeDistanceModel<T0, T1> : SelectedEdgeModel<T0, T1> 
        where T0 : InteractiveCanvas 
        where T1 : InteractiveView 
    {
		#region Fields and Constants
		public const string PickEdgeKey = "PickCircleOrArcToMeasure";

        /// <summary>
        /// These fields are protected internal so subclass selection calls can fill them as out
        /// arguments, and the internal properties below expose them.
        /// </summary>
        protected internal EdgeLocation? foundEdgeLocation;
        protected internal CompressedPointSet? foundCompressedPointSet;
		private double _distance;
        private CalculationType? _calculationType;
	    private Vector normal;
		#endregion
		#region Properties
		public double Distance
		{
			get
			{
				return this._distance;
			}
			protected set
			{
		        _distance = value;
			}
		}
        internal EdgeLocation? DistanceMeasureFaceEdgeLocation
        {
            get
            {
                return this.foundEdgeLocation;
            }
        }

        internal CompressedPointSet? DistanceMeasureFacePointList
        {
            get
            {
                return this.foundCompressedPointSet;
            }
        }
        public override string InformationMessageResourceKey
        {
            get { return "PickCircleOrArc"; }
        }

        public CalculationType? CalculationType
        {
            get { return _calculationType; }
            protected set { _calculationType = value; }
        }

        public Vector Normal
        {
            get { return normal; }
            protected set { normal = value; }
        }

        #endregion
        #region Methods
        /// <summary>
        /// Both the normal and the distance come from the points returned by GetEdgePoints. The
        /// normal is the normalized normal of a plane fitted to those points. The defined-distance
        /// flag is discarded.
        /// </summary>
        protected void ProcessEdgeAndUpdateDistance()
        {
            Point[] selectedKeyPoints;

            var result = GetEdgePoints(out selectedKeyPoints);
            bool definedDistance;
            normal = selectedKeyPoints.ToPointList().FitPlaneAndGetNormal().Normalize();

            //Distance relates to diameter or circumference
            Distance = Math3DUtilities.CalculateEdgeLengthFromComponent(SelectedComponent, selectedKeyPoints, result, out definedDistance);
        }
        protected override bool SelectEdge(T0 interactiveCanvas, T1 interactiveView, Point screenPoint,
            out SelectionItem selectionItem, out Component component, out Key key, out Point[] edgePointList)
        {

            CalculationType? calculationType;

            if (OperatorUtilities.SelectEdge(InteractiveCanvas.GraphicsModel, interactiveView.GraphicsView, screenPoint, out selectionItem, out component, out key,
                out foundEdgeLocation, out foundCompressedPointSet, out edgePointList, out _selectionPoint, out calculationType))
            {
                // The calculation type is recorded only when the pick hits an edge.
                CalculationType = calculationType;
                ProcessEdgeAndUpdateDistance();
                return true;
            }

            // On a miss every derived value is reset, so nothing is left over from an earlier
            // pick.
            Distance = 0.0;
            normal= Vector.Zero();
            CalculationType = null;
            return false;
		}
        #endregion

        /// <summary>
        /// Passes fixed false flags and a null argument to the base edge model.
        /// </summary>
        public SelectedEdgeDistanceModel(T0 interactiveCanvas, SegmentKey highlightingSegmentKey)
            :base(interactiveCanvas, highlightingSegmentKey, false, false, false, null)
        {

        }

    }
}
