/*
 * Holds a saved view in a form that XmlSerializer writes as a View element. The view has a name, a
 * camera direction, a camera and a section cut. Cameras are converted between the HPS CameraKit
 * and plain serializable fields: the CameraData constructor copies position, up, target,
 * projection and field out of a kit, and ToCameraKit rebuilds a kit from those fields. A ViewData
 * can be built from a direction and a kit, or from a standard view model. Setting Name always
 * passes through the virtual ValidateName hook.
 */
using System;
using System.Xml.Serialization;
using SpinFire.IO.Data.Primitives;
using SpinFire.IO.Data.Sectioning;
using SpinFire.IO.Models.StandardViews;
using SpinFire.IO.Utilities;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;
using HPS;

namespace SpinFire.Graphics.Models.Views.Serialization
{
    [XmlType("View")]
    public class ViewData
    {
        #region Data

         protected string _name;

        [XmlAttribute("Name")]
        public string Name
        {
            get => _name;
            set
            {
                // The incoming value is passed by ref before it is stored, so an override can
                // replace it. The base hook leaves it unchanged.
                ValidateName(ref value, _name);
                _name = value;
            }
        }

        private Graphics3DView.CameraDirection cameraDirection;
        [XmlAttribute("CameraDirection")]
        public Graphics3DView.CameraDirection CameraDirection
        {
            get => cameraDirection;
            set => cameraDirection = value;
        }

        private CameraData camera;
        [XmlElement("Camera", ElementName = "Camera")]
        public CameraData Camera
        {
            get => camera;
            set => camera = value;
        }
        private SectionCutData sectionCutData;
        [XmlElement("Section", ElementName = "Section")]
        public SectionCutData SectionData
        {
            get => sectionCutData;
            set => sectionCutData = value;
        }

        /// <summary>
        /// Not serialized and set only by the standard view constructor, so a view read back from
        /// XML reports false.
        /// </summary>
        private bool isNameTranslated;
        [XmlIgnore]
        public bool TranslateName
        {
            get => isNameTranslated;
            private set => isNameTranslated = value;
        }
        #endregion

        #region Constructors

        /// <summary>
        /// XmlSerializer needs a parameterless constructor to create instances while reading.
        /// </summary>
        public ViewData() { }

        public ViewData(string name, Graphics3DView.CameraDirection cameraDirection, CameraKit camera)
        {
            CameraDirection = cameraDirection;
            Name = name;

            // Without a kit, Camera stays null.
            if (camera != null)
                Camera = new CameraData(camera);
        }

        public ViewData(IO.Models.StandardViews.StandardViewItemModel standardViewItemModel)
        {
            // Converts between the two direction enums by underlying number.
            CameraDirection = (Graphics3DView.CameraDirection)standardViewItemModel.CameraDirection;
            Name = standardViewItemModel.Name;
            Camera = new CameraData(Graphics3DView.CameraFromModel(standardViewItemModel.CameraModel));
            // True only when the direction is not Custom and the view's name still equals its key.
            TranslateName = standardViewItemModel.CameraDirection != StandardViewsUtilities.CameraDirection.Custom &&
                            standardViewItemModel.Key == standardViewItemModel.Name;
        }

        /// <summary>
        /// The default hook accepts any name as given.
        /// </summary>
        protected virtual void ValidateName(ref string newValue, string oldValue) { /* NO OP */ }

        #endregion
    }

    [XmlType("Camera")]
    public class CameraData
    {
        #region Data
        /// <summary>
        /// Position, Up and Target are each written through the VectorData type under their own
        /// element names.
        /// </summary>
        [XmlElement(Type = typeof(VectorData), ElementName = "Position")]
        public SpinFire.LinearAlgebra.Primitives.Point3D Position { get; set; }

        [XmlElement(Type = typeof(VectorData), ElementName = "Up")]
        public SpinFire.LinearAlgebra.Primitives.Vector3D Up { get; set; }

        [XmlElement(Type = typeof(VectorData), ElementName = "Target")]
        public SpinFire.LinearAlgebra.Primitives.Point3D Target { get; set; }

        /// <summary>
        /// Stored as the enum's name so that ToCameraKit can parse it back.
        /// </summary>
        [XmlAttribute("Projection")]
        public string Projection { get; set; }

        [XmlAttribute("Width")]
        public float Width { get; set; }

        [XmlAttribute("Height")]
        public float Height { get; set; }
        #endregion

        #region Functions

        public CameraKit ToCameraKit()
        {
            // A null or unrecognized projection name falls back to Perspective. For example, a
            // name written by the kit constructor parses back to the same projection.
            if (!Enum.TryParse(Projection, out Camera.Projection proj))
                proj = Camera.Projection.Perspective;

            var position = Position;
            var target = Target;
            var up = Up;
            return new CameraKit().SetPosition(position.ToHpsPoint())
                .SetProjection(proj)
                .SetTarget(target.ToHpsPoint())
                .SetUpVector(up.ToHpsVector())
                .SetField(Width, Height);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Required by XmlSerializer.
        /// </summary>
        public CameraData()
        {
        }

        public CameraData(CameraKit cameraKit)
        {
            // A null kit is replaced by the default camera, so every field is filled either way.
            if (cameraKit == null)
                cameraKit = CameraKit.GetDefault();

            // Each Show call returns its value through an out parameter, which is then converted
            // to the serializable point or vector type.
            cameraKit.ShowPosition(out Point position);
            Position = position.ToPoint3D();
            cameraKit.ShowUpVector(out Vector up);
            Up = up.ToVector3D();
            cameraKit.ShowTarget(out Point target);
            Target = target.ToPoint3D();
            cameraKit.ShowProjection(out Camera.Projection proj);
            Projection = proj.ToString();
            cameraKit.ShowField(out float width, out float height);
            Width = width;
            Height = height;
        }

        #endregion
    }
}
