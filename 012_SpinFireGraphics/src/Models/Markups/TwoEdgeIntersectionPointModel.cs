/*
 * Marks the point where two edges intersect, storing one point on each edge and the intersection
 * as the vertex. The ShowEdgeLineSegments setter stores its flag, recomputes the visibility of the
 * line items in every view, and then asks the views to refresh. Create applies the geometry scale
 * before Initialize.
 */
using SpinFire.Drawing;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Models.Markups
{
    public class TwoEdgeIntersectionPointModel : VertexCoordinatesModel
    {
        #region Fields

        /// <summary>
        /// Typed reference to the data passed to the base; ShowEdgeLineSegments reads and writes
        /// through it.
        /// </summary>
        private TwoEdgeIntersectionPointData m_twoEdgeIntersectionPointData;
        #endregion

        #region Methods

        #region Properties

        public bool ShowEdgeLineSegments
        {
            get => m_twoEdgeIntersectionPointData.ShowEdgeLineSegments;
            set
            {
                // The stored flag changes only when the value differs, but the visibility pass
                // below runs on every assignment.
                if (m_twoEdgeIntersectionPointData.ShowEdgeLineSegments != value)
                {
                    m_twoEdgeIntersectionPointData.ShowEdgeLineSegments = value;
                }

                foreach (var markupGraphicsModel in MarkupGraphicsModels)
                {
                    // The type test is exact, so items whose type merely derives from LineModel
                    // are skipped along with the non-line items.
                    foreach (var graphicsModel in markupGraphicsModel.Items)
                    {
                        // Only update Line models
                        if (graphicsModel.GetType() != typeof(LineModel))
                        {
                            continue;
                        }

                        // Each line item's visibility is derived from the markup's own Visible
                        // flag through CalculateVisibility.
                        graphicsModel.IsVisible = graphicsModel.CalculateVisibility(this.Visible);
                    }
                }

                //Force connected views to Render() AFTER properties have been set.
                this.UpdateViews();
            }
        }
        #endregion

        public static TwoEdgeIntersectionPointModel Create(
            GraphicsModel graphicsModel, 
            in LinearAlgebra.Primitives.Point3D edge1Point, 
            in LinearAlgebra.Primitives.Point3D edge2Point, 
            in LinearAlgebra.Primitives.Point3D intersectionPoint, 
            in LinearAlgebra.Primitives.Point3D insertPoint, 
            bool showEdgeLineSegments, 
            double geometryScale)
        {
            // The intersection point is stored as Vertex, next to one point from each edge.
            var data = new TwoEdgeIntersectionPointData
            {
                Edge1Point = edge1Point,
                Edge2Point = edge2Point,
                Vertex = intersectionPoint,
                InsertPoint = insertPoint,
                ShowEdgeLineSegments = showEdgeLineSegments
            };

            var markupModel = new TwoEdgeIntersectionPointModel(graphicsModel, data);
            // The scale is set before Initialize, so initialization runs with it applied.
            markupModel.SetMarkupGeometryScale(geometryScale, false);
            markupModel.Initialize();
            return markupModel;
        }
        #endregion

        #region Constructor

        public TwoEdgeIntersectionPointModel(
            GraphicsModel graphicsModel, 
            TwoEdgeIntersectionPointData twoEdgeIntersectionPointData) 
                : base(MarkupType.TwoEdgeIntersectionPoint, graphicsModel, twoEdgeIntersectionPointData)
        {
            m_twoEdgeIntersectionPointData = twoEdgeIntersectionPointData;
        }
        #endregion
    }
}
