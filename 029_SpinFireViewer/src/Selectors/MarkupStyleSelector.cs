/*
 * Picks the WPF Style for each row of a markup tree. Rows that stand for a whole markup group get
 * one of five group styles, and rows for single markups get a style chosen by their markup type.
 * The Style properties are filled in from XAML where the selector is declared, and SelectStyle
 * only reads them, so a property left unset makes matching rows get a null style. Many markup
 * types share one style, and one type also checks a flag on its view model before choosing.
 */
using System.Windows;
using System.Windows.Controls;

using SpinFire.Graphics.Models.Markups;

using SpinFire.Viewer.ViewModels.Markups;

namespace SpinFire.Viewer.Selectors
{
    public class MarkupStyleSelector : StyleSelector
    {
        /// <summary>
        /// Group-level style for the Notes group row; the five group styles (Notes, Dimensions,
        /// CoordinateSystems, Stamps, Shapes) are used only for MarkupGroupItemViewModel items.
        /// </summary>
        public Style NotesStyle { get; set; }

        /// <summary>
        /// Shared by all plain note kinds (Note, NoteOnFaceUp, NoteOnFaceDown,
        /// VisibilityFacingNote, CoalescenceNote), while Note2D markups get Note2DStyle.
        /// </summary>
        public Style NoteStyle { get; set; }

        public Style Note2DStyle { get; set; }

        public Style DimensionsStyle { get; set; }

        public Style DimensionStyle { get; set; }

        public Style LengthDimensionStyle { get; set; }

        public Style TubeLengthDimensionStyle { get; set; }

        public Style WeightDimensionStyle { get; set; }

        /// <summary>
        /// Catch-all style for distances between planes, spheres, cylinder axes and sampled point
        /// clouds, and also the fallback for MinimumDistanceArcCenterToSurface items whose
        /// SupportsCenterline flag is false.
        /// </summary>
        public Style DistanceStyle { get; set; }

        public Style VertexCoordinatesStyle { get; set; }

        public Style CoordinateSystemsStyle { get; set; }

        public Style StampsStyle { get; set; }

        public Style StampStyle { get; set; }

        public Style ShapesStyle { get; set; }

        public Style LineStyle { get; set; }

        public Style ClosedPolylineStyle { get; set; }

        public Style ShapeWithTextStyle { get; set; }

        /// <summary>
        /// Applied to markups of type CoordinateSystem3D, whereas GlobalCoordinateSystemStyle below
        /// is applied to markups of type CoordinateSystem.
        /// </summary>
        public Style CoordinateSystemStyle { get; set; }

        public Style GlobalCoordinateSystemStyle { get; set; }

        public Style CircleByThreeVerticesStyle { get; set; }

        public Style ArcDimensionStyle { get; set; }

        public Style ThreeVerticesAngleStyle { get; set; }

        public Style FourVerticesAngleStyle { get; set; }

        public Style ArcCenterToArcCenterStyle { get; set; }

        public Style TwoEdgeAngleStyle { get; set; }

        public Style TwoEdgeIntersectionPointStyle { get; set; }

        public Style TwoVerticesDraftAngleStyle { get; set; }

        public Style ArcCenterToEdgeStyle { get; set; }

        public Style ArcCenterToSurfacePointStyle { get; set; }

        /// <summary>
        /// Returned only when a MinimumDistanceArcCenterToSurface item reports SupportsCenterline
        /// as true.
        /// </summary>
        public Style MinimumDistanceArcCenterToSurfaceStyle { get; set; }

        public Style MinimumDistanceBetweenEdgesStyle { get; set; }

        public Style PhysicalPropertiesStyle { get; set; }

        public Style BoundingBoxStyle { get; set; }

        public Style BoundaryCenterByEdgesStyle { get; set; }

        public Style SectionCutDimensionStyle { get; set; }

        public Style BoundaryAreaByEdgesStyle { get; set; }

        public Style BoundaryVolumeBySurfacesStyle { get; set; }

        public Style ProjectionAreaStyle { get; set; }

        public Style BoundaryAreaByVerticesStyle { get; set; }

        /// <summary>
        /// Decides from the item's type enum alone, plus one flag for a single markup type; the
        /// container argument is not read. Any item of another class, or an enum value without a
        /// case, yields null.
        /// </summary>
        public override Style SelectStyle(object item, DependencyObject container)
        {
            // Groups are tested first, so an object that matched both view model types would be
            // styled as a group.
            if (item is MarkupGroupItemViewModel markupGroupItemViewModel)
            {
                switch (markupGroupItemViewModel.MarkupGroupType)
                {
                    case GroupType.Notes:
                        return NotesStyle;
                    case GroupType.Dimensions:
                        return DimensionsStyle;
                    case GroupType.CoordinateSystems:
                        return CoordinateSystemsStyle;
                    case GroupType.Stamps:
                        return StampsStyle;
                    case GroupType.Shapes:
                        return ShapesStyle;
                    // Group types other than the five listed get no style from this selector.
                    default:
                        return null;
                }
            }

            if (item is MarkupItemViewModel markupItemViewModel)
            {
                switch (markupItemViewModel.MarkupType)
                {
                    case MarkupModel.MarkupType.CoordinateSystem3D:
                        return CoordinateSystemStyle;
                    case MarkupModel.MarkupType.CoordinateSystem:
                        return GlobalCoordinateSystemStyle;
                    // Example: a LengthStack markup falls through together with
                    // PointToPointDistance and Length and returns LengthDimensionStyle.
                    case MarkupModel.MarkupType.PointToPointDistance:
                    case MarkupModel.MarkupType.Length:
                    case MarkupModel.MarkupType.LengthStack:
                        return LengthDimensionStyle;
                    // Tube point-to-point distances get their own style rather than
                    // LengthDimensionStyle.
                    case MarkupModel.MarkupType.TubePointToPointDistance:
                        return TubeLengthDimensionStyle;
                    case MarkupModel.MarkupType.CylinderAxisToSphereCenterDistance:
                    case MarkupModel.MarkupType.SphereToPlaneDistance:
                    case MarkupModel.MarkupType.PlaneToPlaneDistance:
                    case MarkupModel.MarkupType.XPlaneToOppositeSphereSurfaceDistance:
                    case MarkupModel.MarkupType.YPlaneToOppositeSphereSurfaceDistance:
                    case MarkupModel.MarkupType.ZPlaneToOppositeSphereSurfaceDistance:
                    case MarkupModel.MarkupType.SymmetricPlaneDistance:
                    case MarkupModel.MarkupType.SphereCenterDistance:
                    case MarkupModel.MarkupType.SampledPointCloudToSampledPointCloudClosestDistance:
                    case MarkupModel.MarkupType.SampledPointCloudToSampledPointCloudFarthestDistance:
                        return DistanceStyle;
                    case MarkupModel.MarkupType.MinimumDistanceArcCenterToSurface:
                        // The direct cast assumes every item with this markup type is a
                        // MinimumDistanceArcCenterToSurfaceItemViewModel; any other view model
                        // class would throw InvalidCastException here instead of falling back to
                        // DistanceStyle.
                        if (((MinimumDistanceArcCenterToSurfaceItemViewModel)markupItemViewModel).SupportsCenterline)
                        {
                            return MinimumDistanceArcCenterToSurfaceStyle;
                        }

                        return DistanceStyle;
                    // Point coordinates and point height above a plane share the vertex
                    // coordinates style.
                    case MarkupModel.MarkupType.PointCoordinates:
                    case MarkupModel.MarkupType.PointHeightToPlaneDistance:
                        return VertexCoordinatesStyle;
                    case MarkupModel.MarkupType.Note2D:
                        return Note2DStyle;
                    case MarkupModel.MarkupType.Note:
                    case MarkupModel.MarkupType.NoteOnFaceUp:
                    case MarkupModel.MarkupType.NoteOnFaceDown:
                    case MarkupModel.MarkupType.VisibilityFacingNote:
                    case MarkupModel.MarkupType.CoalescenceNote:
                        return NoteStyle;
                    case MarkupModel.MarkupType.CircleByThreeVertices:
                        return CircleByThreeVerticesStyle;
                    case MarkupModel.MarkupType.ArcRadius:
                        return ArcDimensionStyle;
                    // Six angle kinds, including sector, segment and section cut angles, share the
                    // three-vertices angle style.
                    case MarkupModel.MarkupType.ThreeVerticesAngle:
                    case MarkupModel.MarkupType.SectorAngle:
                    case MarkupModel.MarkupType.ThreeVerticesClockwiseSectorAngle:
                    case MarkupModel.MarkupType.ThreeVerticesCounterClockwiseSectorAngle:
                    case MarkupModel.MarkupType.SegmentAngleTwoArcsAndOneVertex:
                    case MarkupModel.MarkupType.SectionCutAngle:
                        return ThreeVerticesAngleStyle;
                    case MarkupModel.MarkupType.FourVerticesAngle:
                        return FourVerticesAngleStyle;
                    case MarkupModel.MarkupType.AngleTwoArcs:
                        return ArcCenterToArcCenterStyle;
                    case MarkupModel.MarkupType.TwoEdgeAngle:
                        return TwoEdgeAngleStyle;
                    case MarkupModel.MarkupType.TwoEdgeIntersectionPoint:
                        return TwoEdgeIntersectionPointStyle;
                    case MarkupModel.MarkupType.ArcCenterToEdge:
                        return ArcCenterToEdgeStyle;
                    case MarkupModel.MarkupType.ArcCenterToSurfacePoint:
                        return ArcCenterToSurfacePointStyle;
                    case MarkupModel.MarkupType.MinimumDistanceBetweenEdges:
                        return MinimumDistanceBetweenEdgesStyle;
                    // Draft angles measured from two vertices or from an arc center share one
                    // style.
                    case MarkupModel.MarkupType.TwoVerticesDraftAngle:
                    case MarkupModel.MarkupType.ArcCenterDraftAngle:
                        return TwoVerticesDraftAngleStyle;
                    case MarkupModel.MarkupType.Weight:
                        return WeightDimensionStyle;
                    case MarkupModel.MarkupType.PhysicalProperties:
                        return PhysicalPropertiesStyle;
                    // Both ways of building a bounding box, from vertices or axis-aligned, share
                    // one style.
                    case MarkupModel.MarkupType.BoundingBoxByVertices:
                    case MarkupModel.MarkupType.BoundingBoxAxisAligned:
                        return BoundingBoxStyle;
                    case MarkupModel.MarkupType.BoundaryCenterByEdges:
                        return BoundaryCenterByEdgesStyle;
                    case MarkupModel.MarkupType.SectionCutDimension:
                        return SectionCutDimensionStyle;
                    case MarkupModel.MarkupType.BoundaryAreaByEdges:
                        return BoundaryAreaByEdgesStyle;
                    case MarkupModel.MarkupType.BoundaryVolumeBySurfaces:
                        return BoundaryVolumeBySurfacesStyle;
                    case MarkupModel.MarkupType.ProjectionArea:
                        return ProjectionAreaStyle;
                    case MarkupModel.MarkupType.BoundaryAreaByVertices:
                        return BoundaryAreaByVerticesStyle;
                    case MarkupModel.MarkupType.Stamp:
                        return StampStyle;
                    // Open line shapes share LineStyle, a closed polyline gets
                    // ClosedPolylineStyle, and filled shapes get ShapeWithTextStyle.
                    case MarkupModel.MarkupType.Arrow:
                    case MarkupModel.MarkupType.Line:
                    case MarkupModel.MarkupType.Polyline:
                        return LineStyle;
                    case MarkupModel.MarkupType.ClosedPolyline:
                        return ClosedPolylineStyle;
                    // Rectangle, square, triangle, circle, polygon and ellipse all share the
                    // shape-with-text style.
                    case MarkupModel.MarkupType.Rectangle:
                    case MarkupModel.MarkupType.Square:
                    case MarkupModel.MarkupType.Triangle:
                    case MarkupModel.MarkupType.Circle:
                    case MarkupModel.MarkupType.Polygon:
                    case MarkupModel.MarkupType.Ellipse:
                        return ShapeWithTextStyle;
                    // Any markup type without a case above gets a null style.
                    default:
                        return null;
                }
            }

            // Items of any other class, and a null item, fail both type tests and end up here.
            return null;
        }
    }
}
