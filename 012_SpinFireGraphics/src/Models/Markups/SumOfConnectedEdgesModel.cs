/*
 * Builds a length markup whose value is the summed length of several connected edges. Create adds
 * up each edge's length, marks which kind of length was measured, then constructs the model,
 * applies the geometry scale and calls Initialize, in that order. The sum is stored unscaled, and
 * UpdateName multiplies it by the geometry scale when it formats the label.
 */
using SpinFire.Visualize.Utilities;
using HPS;
using SpinFire.LinearAlgebra.Extensions;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Models.Markups
{
    public class SumOfConnectedEdgesModel : LengthDimensionModel
    {
        readonly SumOfConnectedEdgesData _sumOfConnectedEdgesData;

        #region Create Methods
        /// <summary>
        /// In the non-3D branch, isTrimmed and selectedComponents are read at every index of
        /// edgesPoints, so both must be at least as long as it. An empty edgesPoints gives a sum of
        /// 0 and CalculationType.Full.
        /// </summary>
        public static SumOfConnectedEdgesModel Create<TGraphicsModel>(TGraphicsModel graphicsModel,
            Point3D[][] edgesPoints, bool[] isTrimmed, HPS.Component[] selectedComponents,
            in Point3D endPoint, in Point3D insertPoint, double geometryScale) where TGraphicsModel : GraphicsModel
        {
            var sumOfConnectedEdges = new SumOfConnectedEdgesData
            {
                AnchorPoint = endPoint,
                InsertPoint = insertPoint,
                EdgesPoints = edgesPoints,
                SumOfEdgeLengths = 0
            };
            var hasUntrimmedEdge = false;
            var hasOnlyTrimmedEdges = true;
            for (var i = 0; i < edgesPoints.Length; i++)
            {
                // A 3D model measures the polyline through the stored points. Any other model asks
                // the component for the length, and that path also reports whether the edge was
                // measured untrimmed.
                if (graphicsModel.Type == GraphicsModel.GraphicsModelType.Graphics3D)
                    sumOfConnectedEdges.SumOfEdgeLengths += (sumOfConnectedEdges.EdgesPoints[i]).PathLength();
                else
                {
                    sumOfConnectedEdges.SumOfEdgeLengths += Math3DUtilities.CalculateEdgeLengthFromComponent(selectedComponents[i],
                        (sumOfConnectedEdges.EdgesPoints[i]).ToHpsPoints(), isTrimmed[i],
                        out var isEdgeUntrimmed);
                    hasUntrimmedEdge |= isEdgeUntrimmed;
                    hasOnlyTrimmedEdges &= isEdgeUntrimmed;
                }
            }

            // Both flags change only in the non-3D branch. Both results when some edges report
            // untrimmed and some do not, Untrimmed when every edge reports untrimmed, and Full
            // when none does; a 3D model therefore always gets Full.
            sumOfConnectedEdges.CalculationType = hasUntrimmedEdge && !hasOnlyTrimmedEdges
                ? CalculationType.Both
                : hasUntrimmedEdge ? CalculationType.Untrimmed : CalculationType.Full;
            var sumOfConnectedEdgesModel = new SumOfConnectedEdgesModel(graphicsModel, sumOfConnectedEdges);

            // The scale is set before Initialize so that the first label already uses it.
            sumOfConnectedEdgesModel.SetMarkupGeometryScale(geometryScale);
            sumOfConnectedEdgesModel.Initialize();
            return sumOfConnectedEdgesModel;
        }
        #endregion
        protected override void UpdateName()
        {
            this.Name = MarkupUtilities.FormatLength(this.MarkupGroupModel.GraphicsModel, this.LengthUnit, this.DisplayUnits,
                (this._sumOfConnectedEdgesData.SumOfEdgeLengths * MarkupData.MarkupGeometryScale),
                this.DecimalPlaces,true);
        }

        public SumOfConnectedEdgesModel(GraphicsModel graphicsModel,
            SumOfConnectedEdgesData sumOfConnectedEdgesData) : base(MarkupModel.MarkupType.SumOfConnectedEdges, graphicsModel,
                sumOfConnectedEdgesData)
        {
            this._sumOfConnectedEdgesData = sumOfConnectedEdgesData;
        }
    }
}
