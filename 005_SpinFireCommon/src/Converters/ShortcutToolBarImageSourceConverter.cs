/*
 * Maps a measurement or note type to its toolbar icon: the value's text joined with the
 * parameter's text forms a key, each known key selects an image resource from the application, and
 * any other key returns null. The resource is looked up again on each call, and the as cast yields
 * null when the resource is missing or is not an ImageSource. ConvertBack throws, so only the
 * forward direction is supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
namespace SpinFire.Common.Converters
{
    public class ShortcutToolBarImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value returns null before the key is built; a null parameter adds nothing to
            // the key.
            if (value == null) { return null; }

            // Matching is exact and case-sensitive, so value "Vertex" with parameter "Coordinates"
            // hits the same case as value "VertexCoordinates" with no parameter.
            switch (string.Format("{0}{1}", value, parameter))
            {
                // Point coordinate measurements; most cases name a resource that appends Image or
                // DimensionImage to the key, but not all do.
                case "VertexCoordinates":
                    return Application.Current.TryFindResource("VertexCoordinatesImage") as ImageSource;
                // Arc center coordinates use the key plus Image.
                case "ArcCenterCoordinates":
                    return Application.Current.TryFindResource("ArcCenterCoordinatesImage") as ImageSource;
                // Thickness maps to ThicknessDimensionImage, appending DimensionImage.
                case "Thickness":
                    return Application.Current.TryFindResource("ThicknessDimensionImage") as ImageSource;
                // Surface point coordinates show the SurfaceNormalImage icon rather than one named
                // after the key.
                case "SurfacePointCoordinates":
                    return Application.Current.TryFindResource("SurfaceNormalImage") as ImageSource;
                // The two-edge intersection point uses the key plus Image.
                case "TwoEdgeIntersectionPointCoordinates":
                    return Application.Current.TryFindResource("TwoEdgeIntersectionPointImage") as ImageSource;

                // Length and vertex distance measurements; VertexToVertex uses the
                // VertexToVertexDirectImage resource.
                case "EdgeLength":
                    return Application.Current.TryFindResource("EdgeLengthDimensionImage") as ImageSource;
                case "VertexToVertex":
                    return Application.Current.TryFindResource("VertexToVertexDirectImage") as ImageSource;
                // VertexToEdge uses the plain key plus Image.
                case "VertexToEdge":
                    return Application.Current.TryFindResource("VertexToEdgeImage") as ImageSource;

                // Distances from an arc center each map to the key plus DimensionImage.
                case "ArcCenterToEdge":
                    return Application.Current.TryFindResource("ArcCenterToEdgeDimensionImage") as ImageSource;
                case "ArcCenterToArcCenter":
                    return Application.Current.TryFindResource("ArcCenterToArcCenterDimensionImage") as ImageSource;
                case "ArcCenterToSurfacePoint":
                    return Application.Current.TryFindResource("ArcCenterToSurfacePointDimensionImage") as ImageSource;

                // The sum of connected edges likewise has its own DimensionImage resource.
                case "SumOfConnectedEdges":
                    return Application.Current.TryFindResource("SumOfConnectedEdgesDimensionImage") as ImageSource;

                //Surface Dimension
                case "SurfacePointToEdge":
                    // Surface-based distances, areas and volumes; each key maps to the key plus
                    // DimensionImage.
                    return Application.Current.TryFindResource("SurfacePointToEdgeDimensionImage") as ImageSource;
                case "SurfacePointToSurfacePoint":
                    return Application.Current.TryFindResource("SurfacePointToSurfacePointDimensionImage") as ImageSource;
                case "DistanceBetweenTwoSurfaces":
                    return Application.Current.TryFindResource("DistanceBetweenTwoSurfacesDimensionImage") as ImageSource;
                case "MinimumDistanceBetweenEdges":
                    return Application.Current.TryFindResource("MinimumDistanceBetweenEdgesDimensionImage") as ImageSource;
                case "BoundaryCenterByEdges":
                    return Application.Current.TryFindResource("BoundaryCenterByEdgesDimensionImage") as ImageSource;
                case "BoundaryAreaByEdges":
                    return Application.Current.TryFindResource("BoundaryAreaByEdgesDimensionImage") as ImageSource;
                case "BoundaryAreaByVertices":
                    return Application.Current.TryFindResource("BoundaryAreaByVerticesDimensionImage") as ImageSource;
                case "MinimumDistanceBetweenTwoSurfaces":
                    return Application.Current.TryFindResource("MinimumDistanceBetweenTwoSurfacesDimensionImage") as ImageSource;
                case "BoundaryVolumeBySurfaces":
                    return Application.Current.TryFindResource("BoundaryVolumeBySurfacesDimensionImage") as ImageSource;
                case "MinimumDistanceArcCenterToSurface":
                    return Application.Current.TryFindResource("MinimumDistanceArcCenterToSurfaceDimensionImage") as ImageSource;

                // Minimum distance, minimum thickness and tube length keys also map to the key
                // plus DimensionImage.
                case "MinimumDistance":
                    return Application.Current.TryFindResource("MinimumDistanceDimensionImage") as ImageSource;
                case "MinimumThickness":
                    return Application.Current.TryFindResource("MinimumThicknessDimensionImage") as ImageSource;
                case "TubeLength":
                    return Application.Current.TryFindResource("TubeLengthDimensionImage") as ImageSource;

                // Arc diameter, arc radius and three-vertex circle keys follow the key plus
                // DimensionImage pattern.
                case "ArcDiameter":
                    return Application.Current.TryFindResource("ArcDiameterDimensionImage") as ImageSource;
                case "ArcRadius":
                    return Application.Current.TryFindResource("ArcRadiusDimensionImage") as ImageSource;
                case "CircleByThreeVertices":
                    return Application.Current.TryFindResource("CircleByThreeVerticesDimensionImage") as ImageSource;

                // Angle keys; the vertex angles use the key plus Image, while edge, surface and
                // draft angles use the key plus DimensionImage.
                case "ThreeVerticesAngle":
                    return Application.Current.TryFindResource("ThreeVerticesAngleImage") as ImageSource;

                case "FourVerticesAngle":
                    return Application.Current.TryFindResource("FourVerticesAngleImage") as ImageSource;

                case "TwoEdgeAngle":
                    return Application.Current.TryFindResource("TwoEdgeAngleDimensionImage") as ImageSource;

                case "TwoSurfacesAngle":
                    return Application.Current.TryFindResource("TwoSurfacesAngleDimensionImage") as ImageSource;

                case "TwoVerticesDraftAngle":
                    return Application.Current.TryFindResource("TwoVerticesDraftAngleDimensionImage") as ImageSource;

                // Angles measured from a surface point, each with a DimensionImage resource.
                case "SurfacePointToSurfacePointAngle":
                    return Application.Current.TryFindResource("SurfacePointToSurfacePointAngleDimensionImage") as ImageSource;
                case "SurfacePointToVertexAngle":
                    return Application.Current.TryFindResource("SurfacePointToVertexAngleDimensionImage") as ImageSource;
                case "SurfacePointToEdgeAngle":
                    return Application.Current.TryFindResource("SurfacePointToEdgeAngleDimensionImage") as ImageSource;
                case "SurfacePointToCircleTangentAngle":
                    return Application.Current.TryFindResource("SurfacePointToCircleTangentAngleDimensionImage") as ImageSource;
                case "SurfaceDraftAngle":
                    return Application.Current.TryFindResource("SurfaceDraftAngleDimensionImage") as ImageSource;

                // Bounding box, mass and size properties use the key plus Image, except
                // SurfaceArea, which uses SurfaceImage.
                case "AxisAlignedBoundingBox":
                    return Application.Current.TryFindResource("AxisAlignedBoundingBoxImage") as ImageSource;

                case "CenterOfMass":
                    return Application.Current.TryFindResource("CenterOfMassImage") as ImageSource;
                case "MinimumBoundingBox":
                    return Application.Current.TryFindResource("MinimumBoundingBoxImage") as ImageSource;
                case "SurfaceArea":
                    return Application.Current.TryFindResource("SurfaceImage") as ImageSource;
                case "Volume":
                    return Application.Current.TryFindResource("VolumeImage") as ImageSource;
                case "Weight":
                    return Application.Current.TryFindResource("WeightImage") as ImageSource;

                // AutoNote shows the AutoNote3DImage icon.
                case "AutoNote":
                    return Application.Current.TryFindResource("AutoNote3DImage") as ImageSource;

                // Three-dimensional note keys each map to the key plus Image.
                case "Edge3DNote":
                    return Application.Current.TryFindResource("Edge3DNoteImage") as ImageSource;
                case "Note3D":
                    return Application.Current.TryFindResource("Note3DImage") as ImageSource;
                case "Surface3DNote":
                    return Application.Current.TryFindResource("Surface3DNoteImage") as ImageSource;
                case "Vertex3DNote":
                    return Application.Current.TryFindResource("Vertex3DNoteImage") as ImageSource;

                // Two-dimensional notes reuse the 3D icons, so DrawingNote shows Note3DImage and
                // Edge2DNote shows Edge3DNoteImage; only Note2D has its own image.
                case "DrawingNote":
                    return Application.Current.TryFindResource("Note3DImage") as ImageSource;
                case "Edge2DNote":
                    return Application.Current.TryFindResource("Edge3DNoteImage") as ImageSource;
                case "Note2D":
                    return Application.Current.TryFindResource("Note2DImage") as ImageSource;
                // Vertex2DNote likewise shares the Vertex3DNoteImage icon.
                case "Vertex2DNote":
                    return Application.Current.TryFindResource("Vertex3DNoteImage") as ImageSource;

                // Unknown keys, including a known value with an unexpected parameter suffix,
                // return null.
                default:
                    return null;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A binding that writes back through this converter throws here.
            throw new NotImplementedException();
        }
    }
}
