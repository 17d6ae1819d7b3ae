/*
 * Builds a boundary-area markup from a traced outline and a set of surface polygons. Create closes
 * the outline, packs all polygon points into one point list with a matching face list, and fills
 * BoundaryAreaByVerticesData with them plus the centre, area and label position. It then applies
 * the geometry scale and refreshes the name. The constructor only tags the markup type and passes
 * the data to the surface base class.
 */
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Primitives;
using System.Linq;

namespace SpinFire.Graphics.Models.Markups
{
    public class BoundaryAreaByVerticesModel : BoundaryAreaWithSurfaceModel
    {
        #region Methods

        /// <summary>
        /// The outline is closed by repeating its first point, so [A,B,C] becomes [A,B,C,A]; an
        /// empty outline stays empty.
        /// </summary>
        public static BoundaryAreaByVerticesModel Create(GraphicsModel graphicsModel, Point3D[] visitedPoints, Point3D[][] polygons, in Point3D centerPoint, double area, in Point3D insertPoint, double geometryScale)
        {
            // Close the polygon
            var closedPolygonPoints = visitedPoints.Concat(visitedPoints.Take(1)).ToArray();

            // Flatten out the points
            var flattenedPoints = polygons.Flatten().ToArray();

            // Create a facelist based on the point and polygon counts
            var faceList = new int[flattenedPoints.Length + polygons.Length];

            // Populate the faces of the polygons
            var indexCount = 0;
            var polygonIndex = 0;

            // Each polygon is written as its point count followed by consecutive indices into
            // flattenedPoints, so polygons of 3 and 4 points give [3,0,1,2,4,3,4,5,6]; those
            // indices only line up if Flatten yields points polygon by polygon in order.
            foreach (var polygonPoints in polygons)
            {
                faceList[polygonIndex++] = polygonPoints.Length;

                for (var j = 0; j < polygonPoints.Length; j++)
                {
                    faceList[polygonIndex++] = indexCount++;
                }
            }

            var data = new BoundaryAreaByVerticesData
            {
                IsSurfaceVisible = true,
                SurfaceShellPointList = flattenedPoints,
                SurfaceShellFaceList = faceList,
                VisitedPoints = closedPolygonPoints,
                CenterPoint = centerPoint,
                Area = area,
                InsertPoint = insertPoint
            };

            var markupModel = new BoundaryAreaByVerticesModel(graphicsModel, data);
            // The name is refreshed last, once the data and scale are both in place.
            markupModel.SetMarkupGeometryScale(geometryScale, false);
            markupModel.UpdateName();
            return markupModel;
        }

        #endregion

        #region Constructor

        public BoundaryAreaByVerticesModel(GraphicsModel graphicsModel, BoundaryAreaByVerticesData boundaryAreaByVerticesData)
            : base(MarkupType.BoundaryAreaByVertices, graphicsModel, boundaryAreaByVerticesData)
        {
        }

        #endregion
    }
}
