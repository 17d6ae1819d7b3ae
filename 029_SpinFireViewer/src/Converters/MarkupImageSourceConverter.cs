/*
 * Picks the icon for a markup entry in a WPF multi-binding by looking up a named ImageSource in
 * the application's resources. The first bound value decides the path: a MarkupGroupItemViewModel
 * is matched on its group type, a MarkupModel on its markup type, and anything else gets null. For
 * three markup types the second bound value, cast to DistanceType, Axis or PhysicalProperty,
 * chooses among variant icons. Every lookup goes through TryFindResource with an as-cast, so a
 * missing key or a resource that is not an ImageSource yields null rather than an exception.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Markups;
using SpinFire.IO.Data.Markups.Circular;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.IO.Data.Primitives;
using SpinFire.Viewer.ViewModels.Markups;
using Application = System.Windows.Application;
using MarkupModel = SpinFire.Graphics.Models.Markups.MarkupModel;
using GroupType = SpinFire.Graphics.Models.Markups.GroupType;

namespace SpinFire.Viewer.Converters
{
    /// <summary>
    /// The converter holds no fields, so one instance can be shared by any number of bindings, and
    /// its result depends only on the values passed in and the resources present at call time.
    /// </summary>
    public class MarkupImageSourceConverter : IMultiValueConverter
    {
        /// <summary>
        /// values must contain at least one element, because values[0] is read unconditionally.
        /// values[1] is read only on the VertexToVertexDistanceDimension,
        /// SurfaceDraftAngleDimension and EdgeSelectionPhysicalProperties paths, so bindings for
        /// other markups may pass a single value. targetType, parameter and culture are ignored.
        /// </summary>
        public object Convert(object[] values,
                          Type targetType,
                          object parameter,
                          CultureInfo culture)
        {
            // The view-model check comes first, and a value that is neither a
            // MarkupGroupItemViewModel nor a MarkupModel skips both switches and falls through to
            // the null return. For example, a group item whose MarkupGroupType is Shapes returns
            // the ShapesImage resource, while a MarkupModel of type TwoDLine returns 2DLineImage.
            if (values[0] is MarkupGroupItemViewModel viewModel)
            {
                // Group nodes get one icon per group type. Annotation groups share the StampImage
                // key with DrawingStamp markups below, and any group type not listed here falls
                // out of the switch and returns null.
                switch (viewModel.MarkupGroupType)
                {
                    // Stamps is listed but only breaks, so a Stamps group reaches the final return
                    // and gets no image.
                    case GroupType.Stamps:
                        break;
                    case GroupType.CoordinateSystems:
                        return Application.Current.TryFindResource("CoordinateSystemsMarkupImage") as ImageSource;
                    case GroupType.Dimensions:
                        return Application.Current.TryFindResource("MarkupDimensionsImage") as ImageSource;
                    case GroupType.Notes:
                        return Application.Current.TryFindResource("NotesImage") as ImageSource;
                    case GroupType.Annotation:
                        return Application.Current.TryFindResource("StampImage") as ImageSource;
                    case GroupType.Shapes:
                        return Application.Current.TryFindResource("ShapesImage") as ImageSource;
                }
            }
            else if (values[0] is MarkupModel markup)
            {
                // Markup items are matched on their Type value rather than their runtime class,
                // except for CircularDimensionType, which also casts the object itself. Several
                // types share one key, so changing a key here can change the icon of more than one
                // markup type.
                switch (markup.Type)
                {
                    // Both coordinate-system types fall through to one case and use
                    // CoordinateSystemsImage, a different key from the
                    // CoordinateSystemsMarkupImage used for the group node above.
                    case MarkupModel.MarkupType.CoordinateSystem:
                    case MarkupModel.MarkupType.CoordinateSystemViewModel:
                        return Application.Current.TryFindResource("CoordinateSystemsImage") as ImageSource;

                    // VertexNote and VertexNote3d share Vertex3DNoteImage, while each of the other
                    // note types has its own key.
                    case MarkupModel.MarkupType.VertexNote:
                    case MarkupModel.MarkupType.VertexNote3d:
                        return Application.Current.TryFindResource("Vertex3DNoteImage") as ImageSource;
                    case MarkupModel.MarkupType.EdgeNote:
                        return Application.Current.TryFindResource("Edge3DNoteImage") as ImageSource;
                    case MarkupModel.MarkupType.SurfaceNote:
                        return Application.Current.TryFindResource("Surface3DNoteImage") as ImageSource;
                    case MarkupModel.MarkupType.FreeSpaceNote3d:
                        return Application.Current.TryFindResource("Note3DImage") as ImageSource;
                    case MarkupModel.MarkupType.EditingNote2d:
                        return Application.Current.TryFindResource("Note2DImage") as ImageSource;

                    // Edge shares EdgeLengthDimensionImage with EdgeLengthDimension, and the same
                    // key is also returned for circular dimensions measured as arc length.
                    case MarkupModel.MarkupType.Edge:
                    case MarkupModel.MarkupType.EdgeLengthDimension:
                        return Application.Current.TryFindResource("EdgeLengthDimensionImage") as ImageSource;
                    case MarkupModel.MarkupType.DistanceBetweenTwoSurfacesDimension:
                        return
                            Application.Current.TryFindResource("DistanceBetweenTwoSurfacesDimensionImage") as
                            ImageSource;
                    case MarkupModel.MarkupType.SurfacePointToSurfacePointDimension:
                        return
                            Application.Current.TryFindResource("SurfacePointToSurfacePointDimensionImage") as
                            ImageSource;
                    case MarkupModel.MarkupType.SurfacePointToEdgeDimension:
                        return
                            Application.Current.TryFindResource("SurfacePointToEdgeDimensionImage") as
                            ImageSource;
                    case MarkupModel.MarkupType.SurfacePointToCircleTangentAngleDimension:
                        return
                            Application.Current.TryFindResource("SurfacePointToCircleTangentAngleDimensionImage") as
                            ImageSource;
                    case MarkupModel.MarkupType.VertexToVertexDistanceDimension:
                        // values[1] must hold a boxed DistanceType here, because the cast unboxes
                        // it; a null or absent second value makes the conversion throw.
                        switch ((DistanceType) values[1])
                        {
                            case DistanceType.AlongX:
                                return Application.Current.TryFindResource("VertexToVertexAlongXImage") as ImageSource;
                            case DistanceType.AlongY:
                                return Application.Current.TryFindResource("VertexToVertexAlongYImage") as ImageSource;
                            case DistanceType.AlongZ:
                                return Application.Current.TryFindResource("VertexToVertexAlongZImage") as ImageSource;
                            // Any DistanceType other than the three axis values, including a value
                            // with no named member, gets the direct-distance icon.
                            default:
                                return Application.Current.TryFindResource("VertexToVertexDirectImage") as ImageSource;
                        }
                    case MarkupModel.MarkupType.VertexToEdgeDistanceDimension:
                        return Application.Current.TryFindResource("VertexToEdgeImage") as ImageSource;
                    case MarkupModel.MarkupType.VertexCoordinateDimension:
                        return Application.Current.TryFindResource("VertexCoordinatesImage") as ImageSource;
                    case MarkupModel.MarkupType.VertexMinimumDistanceDimension:
                        return Application.Current.TryFindResource("MinimumDistanceDimensionImage") as ImageSource;

                    // VertexThicknessDimension uses the minimum-thickness key, while
                    // ThicknessDimension further down uses ThicknessDimensionImage.
                    case MarkupModel.MarkupType.VertexThicknessDimension:
                        return Application.Current.TryFindResource("MinimumThicknessDimensionImage") as ImageSource;
                    case MarkupModel.MarkupType.SurfaceNormalAtPointDimension:
                        return Application.Current.TryFindResource("SurfaceNormalImage") as ImageSource;
                    case MarkupModel.MarkupType.ProjectedSurfaceArea3d:
                        return Application.Current.TryFindResource("ProjectionAreaImage") as ImageSource;
                    
                    case MarkupModel.MarkupType.ArcCenterToVertexDistanceDimension:
                        return Application.Current.TryFindResource("ArcCenterCoordinatesImage") as ImageSource;
                    case MarkupModel.MarkupType.ThicknessDimension:
                        return Application.Current.TryFindResource("ThicknessDimensionImage") as ImageSource;
                    case MarkupModel.MarkupType.ArcCenterMinimumDistanceDimension:
                        return
                            Application.Current.TryFindResource("MinimumDistanceArcCenterToSurfaceDimensionImage") as
                            ImageSource;
                    case MarkupModel.MarkupType.TubeLengthDimension:
                        return Application.Current.TryFindResource("TubeLengthDimensionImage") as ImageSource;
                    // The minimum-distance types use separate keys: vertex minimum distance, arc
                    // centre to surface, and between two surfaces, with a fourth key for edges
                    // further down.
                    case MarkupModel.MarkupType.DistanceBetweenSurfacesMinimumDistanceDimension:
                        return Application.Current.TryFindResource("MinimumDistanceBetweenTwoSurfacesDimensionImage") as ImageSource;

                    case MarkupModel.MarkupType.ArcCenterToArcCenterDimension:
                        return
                            Application.Current.TryFindResource("ArcCenterToArcCenterDimensionImage") as
                            ImageSource;
                    case MarkupModel.MarkupType.SurfacePointToEdgeAngleDimension:
                        return
                            Application.Current.TryFindResource("SurfacePointToEdgeAngleDimensionImage") as
                            ImageSource;
                    case MarkupModel.MarkupType.ArcCenterToEdgeDimension:
                        return
                            Application.Current.TryFindResource("ArcCenterToEdgeDimensionImage") as
                            ImageSource;
                    case MarkupModel.MarkupType.ArcCenterToSurfacePointDimension:
                        return
                            Application.Current.TryFindResource("ArcCenterToSurfacePointDimensionImage") as
                            ImageSource;
                    case MarkupModel.MarkupType.CircleByThreeVerticesDimension:
                        return
                            Application.Current.TryFindResource("CircleByThreeVerticesDimensionImage") as
                            ImageSource;
                    case MarkupModel.MarkupType.CircularDimensionType:
                        // This path casts values[0] itself to ArcDimensionModel, so any
                        // MarkupModel whose Type is CircularDimensionType must be an
                        // ArcDimensionModel, or the cast throws InvalidCastException. Its
                        // MeasurementType then picks the icon.
                        switch (((ArcDimensionModel) values[0]).MeasurementType)
                        {
                            case ArcMeasurementType.Radius:
                                return Application.Current.TryFindResource("ArcRadiusDimensionImage") as ImageSource;
                            case ArcMeasurementType.ArcLength:
                                // Arc length uses the same icon as a straight edge length.
                                return Application.Current.TryFindResource("EdgeLengthDimensionImage") as ImageSource;
                            // Every measurement type other than Radius and ArcLength gets the
                            // diameter icon.
                            default:
                                return Application.Current.TryFindResource("ArcDiameterDimensionImage") as ImageSource;
                        }
                    case MarkupModel.MarkupType.ThreeVerticesAngleDimension:
                        return Application.Current.TryFindResource("ThreeVerticesAngleImage") as ImageSource;
                    case MarkupModel.MarkupType.TwoSurfacesAngleDimension:
                        return Application.Current.TryFindResource("TwoSurfacesAngleDimensionImage") as ImageSource;
                    case MarkupModel.MarkupType.SurfacePointToSurfacePointAngleDimension:
                        return Application.Current.TryFindResource("SurfacePointToSurfacePointAngleDimensionImage") as ImageSource;
                    case MarkupModel.MarkupType.SurfacePointToVertexAngleDimension:
                        return
                            Application.Current.TryFindResource("SurfacePointToVertexAngleDimensionImage") as
                            ImageSource;
                    case MarkupModel.MarkupType.FourVerticesAngleDimension:
                        return Application.Current.TryFindResource("FourVerticesAngleImage") as ImageSource;
                    case MarkupModel.MarkupType.TwoEdgesAngleDimension:
                        return Application.Current.TryFindResource("TwoEdgeAngleDimensionImage") as ImageSource;
                    case MarkupModel.MarkupType.TwoEdgesAngleIntersectionDimension:
                        return Application.Current.TryFindResource("TwoEdgeIntersectionPointImage") as ImageSource;
                    case MarkupModel.MarkupType.TwoVerticesDraftAngleDimension:
                        return Application.Current.TryFindResource("TwoVerticesDraftAngleDimensionImage") as ImageSource;
                    case MarkupModel.MarkupType.SurfaceDraftAngleDimension:
                        // SurfaceDraftAngleDimension is the only draft-angle type that reads
                        // values[1], which it unboxes as an Axis. Unlike the distance switch,
                        // there is no default here, so an Axis outside the three listed values
                        // breaks out and returns null.
                        switch ((Axis) values[1])
                        {
                            case Axis.XAxis:
                                return Application.Current.TryFindResource("SurfaceDraftAngleXDimensionImage") as ImageSource;
                            case Axis.YAxis:
                                return Application.Current.TryFindResource("SurfaceDraftAngleYDimensionImage") as ImageSource;
                            case Axis.ZAxis:
                                return Application.Current.TryFindResource("SurfaceDraftAngleZDimensionImage") as ImageSource;
                        }
                        break;
                    
                    case MarkupModel.MarkupType.SumOfConnectedEdgesDimension:
                        return Application.Current.TryFindResource("SumOfConnectedEdgesDimensionImage") as ImageSource;
                    
                    case MarkupModel.MarkupType.MinimumDistanceBetweenEdgesDimension:
                        return Application.Current.TryFindResource("MinimumDistanceBetweenEdgesDimensionImage") as ImageSource;

                    case MarkupModel.MarkupType.MassPropertiesDimension:
                        // Mass-properties markups always use WeightImage; values[1] is not read on
                        // this path.
                        return Application.Current.TryFindResource("WeightImage") as ImageSource;
                    case MarkupModel.MarkupType.EdgeSelectionPhysicalProperties:
                        // values[1] is unboxed as a PhysicalProperty. Only CenterOfMass,
                        // SurfaceArea and Volume have icons, and any other value breaks to the
                        // null return.
                        switch ((PhysicalProperty)values[1])
                        {
                            case PhysicalProperty.CenterOfMass:
                                return Application.Current.TryFindResource("CenterOfMassImage") as ImageSource;
                            case PhysicalProperty.SurfaceArea:
                                return Application.Current.TryFindResource("SurfaceImage") as ImageSource;
                            case PhysicalProperty.Volume:
                                return Application.Current.TryFindResource("VolumeImage") as ImageSource;
                        }
                        break;
                    // The edge-connected and face-connected boundary edge length types both map to
                    // BoundaryAreaByEdgesDimensionImage.
                    case MarkupModel.MarkupType.EdgeConnectedBoundaryEdgeLengthDimension:
                        return Application.Current.TryFindResource("BoundaryAreaByEdgesDimensionImage") as ImageSource;
                    case MarkupModel.MarkupType.MinimumBoundingBox:
                        return Application.Current.TryFindResource("MinimumBoundingBoxImage") as ImageSource;
                    case MarkupModel.MarkupType.AxisAlignedBoundingBox:
                        return Application.Current.TryFindResource("AxisAlignedBoundingBoxImage") as ImageSource;
                    // Among the boundary types, EdgeConnectedDistanceDimension is the only one
                    // that uses the centre key; the others share two area keys and one volume key.
                    case MarkupModel.MarkupType.EdgeConnectedDistanceDimension:
                        return Application.Current.TryFindResource("BoundaryCenterByEdgesDimensionImage") as ImageSource;
                    case MarkupModel.MarkupType.FaceConnectedBoundaryEdgeLengthDimension:
                        return Application.Current.TryFindResource("BoundaryAreaByEdgesDimensionImage") as ImageSource;
                    case MarkupModel.MarkupType.FaceConnectedBoundaryVertexDistanceDimension:
                        return Application.Current.TryFindResource("BoundaryAreaByVerticesDimensionImage") as ImageSource;
                    case MarkupModel.MarkupType.FaceConnectedFaceAreaDimension:
                        return Application.Current.TryFindResource("BoundaryVolumeBySurfacesDimensionImage") as ImageSource;

                    case MarkupModel.MarkupType.DrawingStamp:
                        return Application.Current.TryFindResource("StampImage") as ImageSource;
                     
                    // Each 2D shape type has its own key, but the spline maps to 2DCurveImage and
                    // the ellipse to 2DOvalImage, so the key names do not always follow the enum
                    // names.
                    case MarkupModel.MarkupType.TwoDLine:
                        return Application.Current.TryFindResource("2DLineImage") as ImageSource;
                    case MarkupModel.MarkupType.TwoDPolyline:
                        return Application.Current.TryFindResource("2DPolylineImage") as ImageSource;
                    case MarkupModel.MarkupType.TwoDClosedPolyline:
                        return Application.Current.TryFindResource("2DClosedPolylineImage") as ImageSource;
                    case MarkupModel.MarkupType.TwoDNaturalCubicSpline:
                        return Application.Current.TryFindResource("2DCurveImage") as ImageSource;
                    case MarkupModel.MarkupType.TwoDRectangle:
                        return Application.Current.TryFindResource("2DRectangleImage") as ImageSource;
                    case MarkupModel.MarkupType.TwoDRoundedRectangle:
                        return Application.Current.TryFindResource("2DRoundedRectangleImage") as ImageSource;
                    case MarkupModel.MarkupType.TwoDEllipse:
                        return Application.Current.TryFindResource("2DOvalImage") as ImageSource;
                    case MarkupModel.MarkupType.TwoDSquigglyCalloutRight:
                        return Application.Current.TryFindResource("2DRightCalloutImage") as ImageSource;
                    case MarkupModel.MarkupType.TwoDSquigglyCalloutLeft:
                        return Application.Current.TryFindResource("2DLeftCalloutImage") as ImageSource;
                    case MarkupModel.MarkupType.TwoDCloudCallout:
                        return Application.Current.TryFindResource("2DCloudCalloutImage") as ImageSource;
                }
            }

            // This return is reached when values[0] matches neither type, when its type has no
            // case, or when a case breaks instead of returning. In each of these cases the caller
            // gets null in place of an ImageSource.
            return null;
        }

        public object[] ConvertBack(object value,
                                    Type[] targetTypes,
                                    object parameter,
                                    CultureInfo culture)
        {
            // Conversion runs one way only; a binding that tries to push an image back into the
            // source values reaches this throw.
            throw new NotImplementedException();
        }
    }
}
