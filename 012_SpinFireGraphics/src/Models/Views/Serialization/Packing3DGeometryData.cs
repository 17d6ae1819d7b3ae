using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using SpinFire.Common;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Packing3D;
using SpinFire.Graphics.Utilities;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;
using SpinFire.IO.Data.Assembly;
using SpinFire.IO.Options.Visualization;
using SpinFire.LinearAlgebra.Primitives;

// ReSharper disable once CheckNamespace
namespace SpinFire.Graphics.Models.Views.Serialization
{
    /// <summary>
    /// Describes Packing3D Graphics data in a Graphics3DModel.
    /// </summary>
    public class Packing3DGeometryData : GeometryData
    {
        #region Fields

        /// <summary>
        /// The separator used when building the ID.
        /// </summary>
        private const string IdSeparator = ",";

        /// <summary>
        /// Written first in the binary stream and read back as is; copies build it from the item
        /// paths, the orientation array and the slider value.
        /// </summary>
        public string ID;

        /// <summary>
        /// Part numbers mapped to their transformation matrix in the packed view.
        /// </summary>
        public KeyValuePair<int, Matrix4x4D>[] PackedPartTransformations;

        /// <summary>
        /// Part numbers mapped to their original orientation matrix pre-packing.
        /// </summary>
        public KeyValuePair<int, Matrix4x4D>[] ReferenceOrientationMatrices;

        private Packing3DModel _packing3DModel;

        private double _packingContainerTareWeight;

        private double _packingContainerWeightCapacity;

        private int _sliderValue;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the Packing3D model.
        /// </summary>
        /// <value>The Packing3D model.</value>
        public Packing3DModel Packing3DModel
        {
            get => _packing3DModel;
            set => _packing3DModel = value;
        }

        /// <summary>
        /// Bounding box containing all parts prepacking.
        /// </summary>
        internal BoundingBox PackageBoundingBox { get; set; }

        /// <summary>
        /// Bounding box containing all parts postpacking.
        /// </summary>
        internal BoundingBox PartBoundingBox { get; set; }

        /// <summary>
        /// Corners of the outer (low) and inner (high) packing containers: the package box and the
        /// box of the packed parts.
        /// </summary>
        public Point3D LowContainerMinCorner => PackageBoundingBox.Min;

        public Point3D LowContainerMaxCorner => PackageBoundingBox.Max;

        public Point3D HighContainerMinCorner => PartBoundingBox.Min;

        public Point3D HighContainerMaxCorner => PartBoundingBox.Max;

        /// <summary>
        /// The packing container tare weight.
        /// </summary>
        public double PackingContainerTareWeight
        {
            get => _packingContainerTareWeight;
            set => _packingContainerTareWeight = value;
        }

        /// <summary>
        /// The packing container weight capacity.
        /// </summary>
        public double PackingContainerWeightCapacity
        {
            get => _packingContainerWeightCapacity;
            set => _packingContainerWeightCapacity = value;
        }

        /// <summary>
        /// The slider value used to determine run speed in case of single part.
        /// </summary>
        public int SliderValue
        {
            get => _sliderValue;
            set => _sliderValue = value;
        }

        /// <summary>
        /// Path objects are not serialized directly; XML round-trips them through
        /// AssemblyItemsStringPaths as plain strings.
        /// </summary>
        [XmlIgnore]
        public AssemblyPathData[] AssemblyItems { get; set; }

        [XmlArray("AssemblyItems"), XmlArrayItem("AssemblyItem")]
        public string[] AssemblyItemsStringPaths
        {
            // Null in gives null out in both directions, so an absent XML element leaves
            // AssemblyItems null.
            get => AssemblyItems?.Select(a => a.AssemblyPathAsString).ToArray();
            set => AssemblyItems = value?.Select(a => new AssemblyPathData(a)).ToArray();
        }

        /// <summary>
        /// Gets the type of the geometry data.
        /// </summary>
        public override GeometryDataType Type => GeometryDataType.Packing3D;

        #endregion

        #region Methods

        /// <summary>
        /// Creates a user view data.
        /// </summary>
        /// <param name="viewName">The view name.</param>
        /// <param name="cameraDirection">The camera direction.</param>
        /// <param name="cameraKit">The camera kit.</param>
        /// <param name="created">The created.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="isStartup">if set to <c>true</c> [is startup].</param>
        /// <returns></returns>
        public override UserViewData CreateUserViewData(string viewName, Graphics3DView.CameraDirection cameraDirection,
                                                        HPS.CameraKit cameraKit, DateTime created, string userName,
                                                        bool isStartup) =>
            new Packing3DUserViewData(viewName, cameraDirection, this, cameraKit, created, userName, isStartup);

        /// <summary>
        /// Clones this Packing3DGeometryData.
        /// </summary>
        /// <returns>A clone of the Packing3DGeometryData.</returns>
        public override GeometryData Clone() => new Packing3DGeometryData(this);

        /// <summary>
        /// Writes the specified PackingItems data.
        /// </summary>
        /// <param name="graphics3DModel">The 3D graphics model.</param>
        /// <param name="writer">The writer.</param>
        public override void Write(Graphics3DModel graphics3DModel, BinaryWriter writer)
        {
            writer.Write(this.ID);
            // The binary layout is order-sensitive: ID, path count and paths, both matrix tables
            // as key-plus-matrix pairs, both bounding boxes as min then max, tare weight,
            // capacity, slider value, then the base data. Read must mirror this exactly.
            writer.Write(AssemblyItemsStringPaths.Length);
            foreach (string partPath in AssemblyItemsStringPaths)
            {
                writer.Write(partPath);
            }
            //Packed Part Transformations
            writer.Write(PackedPartTransformations.Length);
            foreach (KeyValuePair<int, Matrix4x4D> keyValuePair in PackedPartTransformations)
            {
                writer.Write(keyValuePair.Key);
                keyValuePair.Value.WriteBinary(writer);
            }

            //Referenced Part Transformations
            writer.Write(ReferenceOrientationMatrices.Length);
            foreach (KeyValuePair<int, Matrix4x4D> keyValuePair in ReferenceOrientationMatrices)
            {
                writer.Write(keyValuePair.Key);
                keyValuePair.Value.WriteBinary(writer);
            }

            // Both bounding boxes must be set before writing; a null box throws here.
            PackageBoundingBox.Min.WriteBinary(writer);
            PackageBoundingBox.Max.WriteBinary(writer);

            PartBoundingBox.Min.WriteBinary(writer);
            PartBoundingBox.Max.WriteBinary(writer);

            writer.Write(PackingContainerTareWeight);

            writer.Write(PackingContainerWeightCapacity);

            writer.Write(SliderValue);
            base.Write(graphics3DModel, writer);
        }

        /// <summary>
        /// Read the specified PackedView data.
        /// </summary>
        /// <param name="cadAssemblyItemModel">The CAD assembly item model.</param>
        /// <param name="reader">The CAD document stream reader (normally, BinaryReader).</param>
        /// <param name="parentAssemblyItemModel">The parent assembly item model.</param>
        public override void Read(CADSubAssemblyRootItemModel cadAssemblyItemModel, BinaryReader reader,
                                  List<AssemblyItemModel> parentAssemblyItemModel = null)
        {
            ID = reader.ReadString();

            // Every array is sized from a count stored just before it, so the reader depends on
            // Write having emitted counts and entries together.
            int assemblyItemsCount = reader.ReadInt32();
            var assemblyItems = new string[assemblyItemsCount];
            for (int i = 0; i < assemblyItemsCount; i++)
            {
                assemblyItems[i] = reader.ReadString();
            }
            // Assigning the string paths rebuilds AssemblyItems, one AssemblyPathData per path.
            AssemblyItemsStringPaths = assemblyItems;

            int packedPartTransformationsCount = reader.ReadInt32();
            PackedPartTransformations = new KeyValuePair<int, Matrix4x4D>[packedPartTransformationsCount];
            for (int i = 0; i < packedPartTransformationsCount; i++)
            {
                PackedPartTransformations[i] = new KeyValuePair<int, Matrix4x4D>(reader.ReadInt32(),
                     Matrix4x4D.ReadBinary(reader));
            }

            int referenceOrientationMatricesCount = reader.ReadInt32();
            ReferenceOrientationMatrices = new KeyValuePair<int, Matrix4x4D>[referenceOrientationMatricesCount];
            for (int i = 0; i < referenceOrientationMatricesCount; i++)
            {
                ReferenceOrientationMatrices[i] = new KeyValuePair<int, Matrix4x4D>(reader.ReadInt32(),
                     Matrix4x4D.ReadBinary(reader));
            }

            // Argument evaluation is left to right in C#, so the first point read becomes Min and
            // the second Max, matching the write order.
            PackageBoundingBox = new BoundingBox(Point3D.ReadBinary(reader), Point3D.ReadBinary(reader));

            PartBoundingBox = new BoundingBox(Point3D.ReadBinary(reader), Point3D.ReadBinary(reader));

            PackingContainerTareWeight = reader.ReadDouble();

            PackingContainerWeightCapacity = reader.ReadDouble();

            SliderValue = reader.ReadInt32();

            // The base data comes last in the stream, after all packing fields.
            base.Read(cadAssemblyItemModel, reader, parentAssemblyItemModel);
        }

        /// <summary>
        /// Shows the Packing3DGraphicsModel in the specified view.
        /// </summary>
        /// <param name="graphics3DView">The 3D graphics view to show the geometry in.</param>
        public override void ShowExtendedGeometryInView(Graphics3DView graphics3DView)
        {
            // The packing model is built lazily on first show; InitializePacking is relied on to
            // set Packing3DModel, or the next line throws.
            if (Packing3DModel == null)
            {
                graphics3DView.Graphics3DModel.InitializePacking(this);
            }
            Packing3DModel.ShowInView(graphics3DView, visibilityState: true);
        }

        /// <summary>
        /// Hides the Packing3DGraphicsModel in the specified view.
        /// </summary>
        /// <param name="graphics3DView">The 3D graphics view to show the geometry in.</param>
        public override void HideExtendedGeometryInView(Graphics3DView graphics3DView)
        {
            // Hiding assumes the view was shown first, since Packing3DModel is only created on
            // show.
            Packing3DModel.ShowInView(graphics3DView, visibilityState: false);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for a Packing3DGeometryData.
        /// </summary>
        /// <param name="geometryData">The geometry data.</param>
        public Packing3DGeometryData(GeometryData geometryData)
            : base(geometryData,
                AssemblyItemState.AssemblyItemStateType.RenderMode | AssemblyItemState.AssemblyItemStateType.Transform |
                AssemblyItemState.AssemblyItemStateType.FrontColor |
                AssemblyItemState.AssemblyItemStateType.BackColor | AssemblyItemState.AssemblyItemStateType.Alpha |
                AssemblyItemState.AssemblyItemStateType.Invisible | AssemblyItemState.AssemblyItemStateType.HidePoints |
                AssemblyItemState.AssemblyItemStateType.HideCurvesAndPolywires |
                AssemblyItemState.AssemblyItemStateType.HideSurfacesAndSolids |
                AssemblyItemState.AssemblyItemStateType.SectionCutMaterial |
                AssemblyItemState.AssemblyItemStateType.SectionProfileColor, false)
        {
            if (geometryData is Packing3DGeometryData packing3DData)
            {
                // ToArray gives the copy its own arrays, so changing entries on one view does not
                // affect the other; the matrices themselves are not deep-copied by this line.
                AssemblyItemsStringPaths = packing3DData.AssemblyItemsStringPaths.ToArray();

                PackedPartTransformations = packing3DData.PackedPartTransformations.ToArray();

                ReferenceOrientationMatrices = packing3DData.ReferenceOrientationMatrices.ToArray();

                // New box instances keep the copy's bounds independent of the source object.
                PackageBoundingBox = new BoundingBox(packing3DData.PackageBoundingBox.Min,
                    packing3DData.PackageBoundingBox.Max);

                PartBoundingBox = new BoundingBox(packing3DData.PartBoundingBox.Min,
                    packing3DData.PartBoundingBox.Max);

                PackingContainerTareWeight = packing3DData.PackingContainerTareWeight;

                PackingContainerWeightCapacity = packing3DData.PackingContainerWeightCapacity;

                SliderValue = packing3DData.SliderValue;

                // The packing model is shared by reference, not cloned.
                Packing3DModel = packing3DData.Packing3DModel;

                // For example, paths "A" and "B" with slider 3 give "A,B," followed by the array's
                // ToString text, then ",3".
                ID = string.Join(IdSeparator, packing3DData.AssemblyItemsStringPaths);
                ID += IdSeparator + ReferenceOrientationMatrices.ToString();
                ID += IdSeparator + SliderValue.ToString();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Packing3DGeometryData" /> class.
        /// </summary>
        public Packing3DGeometryData()
        {
        }

        #endregion
    }
}
