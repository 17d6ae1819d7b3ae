/*
 * Lists the dimension markups of one "Dimensions" XML element, held as an array of the abstract
 * DimensionData type. XmlSerializer cannot build an abstract type, so the stack of XmlElement
 * attributes on Items names each concrete subtype it may meet. On writing, each entry takes the
 * element of its runtime type. On reading, the element name picks the subtype to build. The
 * entries sit directly under the root element with no wrapper element around them, and a null
 * Items writes no entries at all.
 */
using System.Xml.Serialization;
using SpinFire.IO.Data.Interfaces;
using SpinFire.IO.Data.Markups;

namespace SpinFire.IO.Data.Markups
{
    /// <summary>
    /// Record of dimensions list
    /// </summary>
    [XmlRoot("Dimensions")]
    public sealed class DimensionsData : IMarkupsData<DimensionData>
    {
        /// <summary>
        /// Every concrete dimension class that can end up in Items must be listed here, grouped by
        /// namespace as Linear, Angular, Circular, Calibration and Sectioning. If a subtype is
        /// missing, XmlSerializer rejects it as an unexpected type when writing. With no
        /// ElementName given, each element name comes from its type, so two listed types must not
        /// resolve to the same name, or reading could not tell them apart. Adding a new dimension
        /// class therefore means adding one more attribute line here.
        /// </summary>
        [XmlElement(Type = typeof(Linear.ArcCenterCoordinatesData))]
        [XmlElement(Type = typeof(Linear.ArcCenterToArcCenterData))]
        [XmlElement(Type = typeof(Linear.ArcCenterToEdgeData))]
        [XmlElement(Type = typeof(Linear.ArcCenterToSurfacePointData))]
        [XmlElement(Type = typeof(Linear.BoundaryAreaByEdgesData))]
        [XmlElement(Type = typeof(Linear.BoundaryAreaByVerticesData))]
        [XmlElement(Type = typeof(Linear.BoundaryCenterByEdgesData))]
        [XmlElement(Type = typeof(Linear.BoundaryVolumeBySurfacesData))]
        [XmlElement(Type = typeof(Linear.BoundingBoxData))]
        [XmlElement(Type = typeof(Calibration.CalibrationFactorData))]
        [XmlElement(Type = typeof(Circular.CircleByThreeVerticesData))]
        [XmlElement(Type = typeof(Circular.CircularArcData))]
        [XmlElement(Type = typeof(Linear.DistanceBetweenTwoSurfacesData))]
        [XmlElement(Type = typeof(Linear.EdgeLengthData))]
        [XmlElement(Type = typeof(Circular.EllipticalArcData))]
        [XmlElement(Type = typeof(Angular.FourVerticesAngleData))]
        [XmlElement(Type = typeof(Linear.MinimumDistanceArcCenterToSurfaceData))]
        [XmlElement(Type = typeof(Linear.MinimumDistanceBetweenEdgesData))]
        [XmlElement(Type = typeof(Linear.MinimumDistanceBetweenTwoSurfacesData))]
        [XmlElement(Type = typeof(Linear.MinimumDistanceData))]
        [XmlElement(Type = typeof(Linear.MinimumThicknessData))]
        [XmlElement(Type = typeof(Linear.PhysicalPropertiesData))]
        [XmlElement(Type = typeof(Linear.ProjectionAreaData))]
        [XmlElement(Type = typeof(Sectioning.SectionCutDimensionData))]
        [XmlElement(Type = typeof(Linear.StraightEdgeLengthData))]
        [XmlElement(Type = typeof(Linear.SumOfConnectedEdgesData))]
        [XmlElement(Type = typeof(Angular.SurfaceDraftAngleData))]
        [XmlElement(Type = typeof(Linear.SurfacePointCoordinatesData))]
        [XmlElement(Type = typeof(Angular.SurfacePointToCircleTangentAngleData))]
        [XmlElement(Type = typeof(Angular.SurfacePointToEdgeAngleData))]
        [XmlElement(Type = typeof(Linear.SurfacePointToEdgeData))]
        [XmlElement(Type = typeof(Angular.SurfacePointToSurfacePointAngleData))]
        [XmlElement(Type = typeof(Linear.SurfacePointToSurfacePointData))]
        [XmlElement(Type = typeof(Angular.SurfacePointToVertexAngleData))]
        [XmlElement(Type = typeof(Linear.ThicknessData))]
        [XmlElement(Type = typeof(Angular.ThreeVerticesAngleData))]
        [XmlElement(Type = typeof(Linear.TubeLengthData))]
        [XmlElement(Type = typeof(Angular.TwoEdgeAngleData))]
        [XmlElement(Type = typeof(Linear.TwoEdgeIntersectionPointData))]
        [XmlElement(Type = typeof(Angular.TwoSurfacesAngleData))]
        [XmlElement(Type = typeof(Angular.TwoVerticesDraftAngleData))]
        [XmlElement(Type = typeof(Linear.VertexCoordinatesData))]
        [XmlElement(Type = typeof(Linear.VertexToEdgeData))]
        [XmlElement(Type = typeof(Linear.VertexToVertexData))]
        [XmlElement(Type = typeof(Linear.WeightDimensionData))]
        public DimensionData[] Items { get; set; }
    }
}
