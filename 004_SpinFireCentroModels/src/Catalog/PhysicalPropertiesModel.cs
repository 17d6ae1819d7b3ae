using Newtonsoft.Json;
using SpinFire.IO.Centro.Converters;
using SpinFire.IO.Centro.Models;
using SpinFire.IO.Centro.Models.Catalog;

namespace SpinFire.Centro.Models.Catalog
{
    [JsonObject]
    public class PhysicalPropertiesModel : ArangoDocumentModel
    {
        /// <summary>
        /// Description of the center of gravity X coordinate in CAD unit.
        /// </summary>
        [JsonProperty(PropertyName = "CoG_X")]
        public double CoGX { get; set; }

        /// <summary>
        /// Description of the center of gravity Y coordinate in CAD unit.
        /// </summary>
        [JsonProperty(PropertyName = "CoG_Y")]
        public double CoGY { get; set; }

        /// <summary>
        /// Description of the center of gravity Z coordinate in CAD unit.
        /// </summary>
        [JsonProperty(PropertyName = "CoG_Z")]
        public double CoGZ { get; set; }

        /// <summary>
        /// Description of the volume in CAD unit.
        /// </summary>
        [JsonProperty(PropertyName = "Volume")]
        public double Volume { get; set; }

        /// <summary>
        /// Description of the surface in CAD unit.
        /// </summary>
        [JsonProperty(PropertyName = "Surface")]
        public double Surface { get; set; }

        /// <summary>
        /// Description of the bounding box axis aligned.
        /// </summary>
        [JsonProperty(PropertyName = "BBox_AxisAligned")]
        public bool IsBoundingBoxAxisAligned { get; set; }

        /// <summary>
        /// Description of the Bounding box corner x coordinates in CAD unit.
        /// </summary>
        [JsonProperty(PropertyName = "BBox0_X")]
        public double BBox0X { get; set; }

        /// <summary>
        /// Description of the Bounding box corner y coordinates in CAD unit.
        /// </summary>
        [JsonProperty(PropertyName = "BBox0_Y")]
        public double BBox0Y { get; set; }

        /// <summary>
        /// Description of the Bounding box corner z coordinates in CAD unit.
        /// </summary>
        [JsonProperty(PropertyName = "BBox0_Z")]
        public double BBox0Z { get; set; }

        /// <summary>
        /// Description of the Bounding box corner coordinates X in CAD unit.
        /// </summary>
        [JsonProperty(PropertyName = "BBox1_X")]
        public double BBox1X { get; set; }

        /// <summary>
        /// Description of the Bounding box corner coordinates Y in CAD unit.
        /// </summary>
        [JsonProperty(PropertyName = "BBox1_Y")]
        public double BBox1Y { get; set; }

        /// <summary>
        /// Description of the Bounding box corner coordinates Z in CAD unit.
        /// </summary>
        [JsonProperty(PropertyName = "BBox1_Z")]
        public double BBox1Z { get; set; }

        /// <summary>
        /// Description of the Bounding box corner coordinates X in CAD unit.
        /// </summary>
        [JsonProperty(PropertyName = "BBox2_X")]
        public double BBox2X { get; set; }

        /// <summary>
        /// Description of the Bounding box corner coordinates Y in CAD.
        /// </summary>
        [JsonProperty(PropertyName = "BBox2_Y")]
        public double BBox2Y { get; set; }

        /// <summary>
        /// Description of the Bounding box corner coordinates Z in CAD unit.
        /// </summary>
        [JsonProperty(PropertyName = "BBox2_Z")]
        public double BBox2Z { get; set; }

        /// <summary>
        /// Description of the Bounding box corner coordinates X in CAD unit.
        /// </summary>
        [JsonProperty(PropertyName = "BBox3_X")]
        public double BBox3X { get; set; }

        /// <summary>
        /// Description of the Bounding box corner coordinates Y in CAD unit.
        /// </summary>
        [JsonProperty(PropertyName = "BBox3_Y")]
        public double BBox3Y { get; set; }

        /// <summary>
        /// Description of the Bounding box corner coordinates Z in CAD unit.
        /// </summary>
        [JsonProperty(PropertyName = "BBox3_Z")]
        public double BBox3Z { get; set; }

        /// <summary>
        /// Description of the Bounding box corner coordinates X in CAD unit.
        /// </summary>
        [JsonProperty(PropertyName = "BBox4_X")]
        public double BBox4X { get; set; }

        /// <summary>
        /// Description of the Bounding box corner coordinates Y in CAD unit.
        /// </summary>
        [JsonProperty(PropertyName = "BBox4_Y")]
        public double BBox4Y { get; set; }

        /// <summary>
        /// Description of the Bounding box corner coordinates Z in CAD unit.
        /// </summary>
        [JsonProperty(PropertyName = "BBox4_Z")]
        public double BBox4Z { get; set; }

        /// <summary>
        /// Description of the Bounding box corner coordinates X in CAD unit.
        /// </summary>
        [JsonProperty(PropertyName = "BBox5_X")]
        public double BBox5X { get; set; }
        
        /// <summary>
        /// Description of the Bounding box corner coordinates Y in CAD unit.
        /// </summary>
        [JsonProperty(PropertyName = "BBox5_Y")]
        public double BBox5Y { get; set; }

        /// <summary>
        /// Description of the Bounding box corner coordinates Z in CAD unit.
        /// </summary>
        [JsonProperty(PropertyName = "BBox5_Z")]
        public double BBox5Z { get; set; }

        /// <summary>
        /// Description of the Bounding box corner coordinates X in CAD unit.
        /// </summary>
        [JsonProperty(PropertyName = "BBox6_X")]
        public double BBox6X { get; set; }

        /// <summary>
        /// Description of the Bounding box corner coordinates Y in CAD unit.
        /// </summary>
        [JsonProperty(PropertyName = "BBox6_Y")]
        public double BBox6Y { get; set; }

        /// <summary>
        /// Description of the Bounding box corner coordinates Z in CAD unit.
        /// </summary>
        [JsonProperty(PropertyName = "BBox6_Z")]
        public double BBox6Z { get; set; }

        /// <summary>
        /// Description of the Bounding box corner coordinates X in CAD unit.
        /// </summary>
        [JsonProperty(PropertyName = "BBox7_X")]
        public double BBox7X { get; set; }

        /// <summary>
        /// Description of the Bounding box corner coordinates Y in CAD unit.
        /// </summary>
        [JsonProperty(PropertyName = "BBox7_Y")]
        public double BBox7Y { get; set; }

        /// <summary>
        /// Description of the Bounding box corner coordinates Z in CAD unit.
        /// </summary>
        [JsonProperty(PropertyName = "BBox7_Z")]
        public double BBox7Z { get; set; }

        /// <summary>
        /// Description of the volume of the axis aligned bounding box.
        /// </summary>
        [JsonProperty(PropertyName = "BBox_Volume")]
        public double BBoxVolume { get; set; }

        /// <summary>
        /// Description of the x distance of z axis aligned bounding box.
        /// </summary>
        [JsonProperty(PropertyName ="Dx")]
        public double Dx { get; set; }
        /// <summary>
        /// Description of the y distance of z axis aligned bounding box.
        /// </summary>
        [JsonProperty(PropertyName = "Dy")]
        public double Dy { get; set; }

        /// <summary>
        /// Description of the z distance of z axis aligned bounding box.
        /// </summary>
        [JsonProperty(PropertyName = "Dz")]
        public double Dz { get; set; }

    }
}
