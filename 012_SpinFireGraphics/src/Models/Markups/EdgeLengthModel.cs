/*
 * Measures an edge and holds the result as a length dimension markup. The length comes from the
 * B-rep when the edge is untrimmed and the body can compute it; otherwise it is the length of the
 * edge's polyline points. Create builds the data, applies the geometry scale and initializes the
 * model. The displayed name scales the stored length by the markup geometry scale.
 */
using HPS;
using SpinFire.LinearAlgebra.Extensions;
using SpinFire.Visualize.Utilities;
using SpinFire.Geometry;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Models.Markups
{
    public class EdgeLengthModel : LengthDimensionModel
    {
        #region Private

        private readonly EdgeLengthData _edgeLengthData;

        #endregion

        #region Properties

        public EdgeLengthData EdgeLengthData => _edgeLengthData;

        #endregion

        #region Methods

        /// <summary>
        /// A trimmed edge always uses the polyline. An untrimmed edge asks its parent topological
        /// body through Exchange and falls back to the polyline if that fails. isBRepUsed reports
        /// which method produced the result.
        /// </summary>
        public static double CalculateEdgeLength(HPS.Exchange.Component edgeComponent, Point[] edgePoints, bool isTrimmed, out bool isBRepUsed)
        {
            var edgeLength = 0.0;
            if (isTrimmed)
            {
                edgeLength = edgePoints.ToPoint3Ds().PathLength();
                isBRepUsed = false;
            }
            else
            {
                AssemblyItemModel.GetParentComponent(edgeComponent, HPS.Component.ComponentType.ExchangeTopoBody, out var brepModelComponent);
                if (edgeComponent.GetExchangeEntity().CalculateLength(brepModelComponent.GetExchangeEntity(), out var length))
                {
                    edgeLength = length;
                    isBRepUsed = true;
                }
                else
                {
                    edgeLength = edgePoints.ToPoint3Ds().PathLength();
                    isBRepUsed = false;
                }
            }
            return edgeLength;
        }

        public static EdgeLengthModel Create<TGraphicsModel>(TGraphicsModel graphicsModel, Point3D[] edgePoints, bool isTrimmed, HPS.Component selectedComponent, in Point3D insertPoint, in Point3D selectionPoint, double geometryScale) where TGraphicsModel : GraphicsModel
        {
            // Create measures through Math3DUtilities.CalculateEdgeLengthFromComponent rather than
            // CalculateEdgeLength in this class.
            var length = Math3DUtilities.CalculateEdgeLengthFromComponent(selectedComponent, edgePoints.ToHpsPoints(), isTrimmed, out var isBRepUsed);
            // The anchor point is derived from the edge points and the point where the user
            // selected.
            edgePoints.CreateAnchorPoint(selectionPoint, out var anchorPoint);

            var edgeLengthData = new EdgeLengthData()
            {
                EdgePoints = edgePoints,
                AnchorPoint = anchorPoint,
                InsertPoint = insertPoint,
                Length = length,
                CalculationType = isBRepUsed ? CalculationType.BRep : CalculationType.Polyline
            };
            var edgeLengthModel = new EdgeLengthModel(graphicsModel, edgeLengthData);
            // The length is stored unscaled. The scale is set before Initialize and applied only
            // when the name is formatted.
            edgeLengthModel.SetMarkupGeometryScale(geometryScale, false);
            edgeLengthModel.Initialize();
            return edgeLengthModel;
        }

        protected override void UpdateName()
        {
            // For example, a stored length of 10 with a geometry scale of 2 is formatted as 20 in
            // the active unit with DecimalPlaces digits.
            Name = MarkupUtilities.FormatLength(MarkupGroupModel.GraphicsModel, LengthUnit, DisplayUnits, _edgeLengthData.Length * MarkupData.MarkupGeometryScale, DecimalPlaces);
        }

        #endregion

        #region Constructors

        public EdgeLengthModel(GraphicsModel graphicsModel, EdgeLengthData edgeLengthData) 
            : base(MarkupType.EdgeLength, graphicsModel, edgeLengthData, true)
        {
            _edgeLengthData = edgeLengthData;
        }

        #endregion
    }
}
