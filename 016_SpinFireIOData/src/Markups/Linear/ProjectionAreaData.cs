/*
 * Projected-area markup built on vertex coordinates. It holds the area, a shadow flag, the plane
 * direction, shell bounds, and an image reference with optional raw image bytes.
 */
using System;
using System.Xml.Serialization;
using SpinFire.IO.Data.Primitives;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.IO.Data.Markups.Linear
{
    [XmlRoot("ProjectionArea")]
    public sealed class ProjectionAreaData : VertexCoordinatesData
    {
        [XmlAttribute(nameof(IsShadowVisible))]
        public bool IsShadowVisible { get; set; }

        [XmlAttribute(nameof(Area))]
        public double Area { get; set; }

        [XmlElement(nameof(PlaneDirectionVector), Type = typeof(VectorData))]
        public Vector3D PlaneDirectionVector { get; set; }

        [XmlElement(nameof(ShowDirectionVector))]
        public bool ShowDirectionVector { get; set; }

        [XmlAttribute(nameof(ImageGuid))]
        public string ImageGuid { get; set; }

        /// <summary>
        /// Each byte becomes its own ImageByte element, so stored image bytes make the XML much
        /// larger.
        /// </summary>
        [XmlArray(nameof(ImageData))]
        [XmlArrayItem("ImageByte", Type = typeof(byte))]
        public byte[] ImageData { get; set; }

        [XmlArray(nameof(ShellBounds))]
        [XmlArrayItem("Point", Type = typeof(VectorData))]
        public Point3D[] ShellBounds { get; set; }

        /// <summary>
        /// When copying is false, ImageData is cleared so no ImageByte elements are written; a copy
        /// keeps the bytes. The clear stays in effect on this object afterwards.
        /// </summary>
        public override void UpdateBeforeSerialization(bool copying)
        {
            if (!copying)
            {
                ImageData = null;
            }
        }
    }
}
