/*
 * Models a markup that labels a vertex with its coordinates. It draws note text plus a leader line
 * from the insert point to the vertex. Create sets the geometry scale before Initialize, and the
 * label converts the vertex to the relative coordinate system when there is one.
 */
using HPS;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;

namespace SpinFire.Graphics.Models.Markups
{
    public class VertexCoordinatesModel : LengthDimensionModel
    {
        private readonly VertexCoordinatesData _vertexCoordinatesData;

        public Point Vertex => this._vertexCoordinatesData.Vertex.ToHpsPoint();

        /// <summary>
        /// The base implementation is not called. The graphics here are only the note text and one
        /// leader line.
        /// </summary>
        protected override MarkupGraphicsModel CreateMarkupGraphicsModel(GraphicsView graphicsView)
        {
            var markupGraphicsModel = new MarkupGraphicsModel(MarkupIndex, graphicsView);

            this.CreateMarkupNoteText(markupGraphicsModel, graphicsView);

            var leaderLineGraphicModel = new LeaderLineModel(graphicsView.GraphicsModel, markupGraphicsModel.MarkupSegment, LineColor,
                false, true, ArrowColor);
            // The leader runs from the insert point to the stored global vertex, whatever relative
            // system is active.
            leaderLineGraphicModel.DrawLeader(this.InsertPoint.ToHpsPoint(), this.Vertex);
            markupGraphicsModel.Items.Add(leaderLineGraphicModel);

            return markupGraphicsModel;
        }

        #region Create Methods
        public static VertexCoordinatesModel Create<TGraphicsModel>(TGraphicsModel graphicsModel,
            in Point3D selectedVertex, in Point3D insertPoint, double geometryScale) where TGraphicsModel : GraphicsModel
        {
            var vertexCoordinatesData = new VertexCoordinatesData
            {
                Vertex = selectedVertex,
                InsertPoint = insertPoint
            };
            var vertexCoordinatesModel = new VertexCoordinatesModel(graphicsModel, vertexCoordinatesData);
            vertexCoordinatesModel.SetMarkupGeometryScale(geometryScale);
            vertexCoordinatesModel.Initialize();
            return vertexCoordinatesModel;
        }
        #endregion

        /// <summary>
        /// The global vertex is shown in the relative coordinate system when one exists, then
        /// multiplied by the geometry scale. For example, vertex (1,2,3) at scale 2 shows as
        /// (2,4,6) in global coordinates.
        /// </summary>
        protected override void UpdateName()
        {
            var point = this.RelativeCoordinateSystem?.TransformPointFromGlobalToRelativeCoordinateSystem(this.Vertex) ?? this.Vertex;
            // The scale is applied after the relative transform, so a relative origin offset is
            // scaled together with the point.
            point *= (float)this.MarkupData.MarkupGeometryScale;
            this.Name = MarkupUtilities.FormatPointCoordinates(this.MarkupGroupModel.GraphicsModel, this.LengthUnit,
                this.DisplayUnits, point.x, point.y, point.z, this.DecimalPlaces);
        }

        /// <summary>
        /// Lets a subclass keep this behaviour while passing its own markup type.
        /// </summary>
        protected VertexCoordinatesModel(MarkupModel.MarkupType markupType, GraphicsModel graphicsModel,
            VertexCoordinatesData vertexCoordinatesData) : base(markupType, graphicsModel, vertexCoordinatesData)
        {
            this._vertexCoordinatesData = vertexCoordinatesData;
        }

        public VertexCoordinatesModel(GraphicsModel graphicsModel,
            VertexCoordinatesData vertexCoordinatesData) : this(MarkupType.VertexCoordinates, graphicsModel,
                vertexCoordinatesData)
        {
        }
    }
}
