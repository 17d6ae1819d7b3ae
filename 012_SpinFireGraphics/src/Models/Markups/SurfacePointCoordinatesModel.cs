/*
 * Coordinates markup for a point picked on a surface, built on the vertex-coordinates markup.
 * Create stores the picked point as the Vertex together with the insert point, builds the model
 * with the SurfacePointCoordinates type, and runs Initialize before returning it.
 */
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.IO.Data.Assembly;
using SpinFire.IO.Data.Markups;
using SpinFire.IO.Data.Assembly;

namespace SpinFire.Graphics.Models.Markups
{
    public class SurfacePointCoordinatesModel : VertexCoordinatesModel
    {
        public static SurfacePointCoordinatesModel Create(Graphics3DModel graphics3DModel, in Point3D selectedPoint, in Point3D insertPoint)
        {
            var surfacePointCoordinatesData = new SurfacePointCoordinatesData { Vertex = selectedPoint, InsertPoint = insertPoint };
            var surfacePointCoordinatesModel = new SurfacePointCoordinatesModel(graphics3DModel, surfacePointCoordinatesData);
            surfacePointCoordinatesModel.Initialize();
            return surfacePointCoordinatesModel;
        }

        public SurfacePointCoordinatesModel(Graphics3DModel graphics3DModel, SurfacePointCoordinatesData surfacePointCoordinatesData) : base(MarkupType.SurfacePointCoordinates, graphics3DModel, surfacePointCoordinatesData)
        {
            
        }
    }
}
