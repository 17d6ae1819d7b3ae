using System.Collections.Generic;
using System.IO;
using HPS;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Analysis;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;

// ReSharper disable once CheckNamespace
namespace SpinFire.Graphics.Models.Views.Serialization
{
    /// <summary>
    /// Describes Analysis Graphics data in a Graphics3DModel.
    /// </summary>
    public class CurvatureAnalysisGeometryData : AnalysisGeometryData
    {
        /// <summary>
        /// The curvature analysis 3D graphics model.
        /// </summary>
        private CurvatureAnalysisGraphicsModel _curvatureAnalysisGraphicsModel;

        /// <summary>
        /// Gets or sets the curvature analysis 3D graphics model.
        /// </summary>
        /// <value>The curvature analysis 3D graphics model.</value>
        public CurvatureAnalysisGraphicsModel CurvatureAnalysisGraphicsModel
        {
            get => _curvatureAnalysisGraphicsModel;
            set
            {
                _curvatureAnalysisGraphicsModel = value;
                // The base class shows, hides and clones replacement shells through this interface
                // reference, so it must be kept in step with the typed field on every assignment.
                IAnalysisGraphicsModel = value;
            }
        }

        /// <summary>
        /// Gets the type of the geometry data.
        /// </summary>
        public override GeometryDataType Type => GeometryDataType.CurvatureAnalysis;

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
        public override UserViewData CreateUserViewData(string viewName, Graphics3DView.CameraDirection cameraDirection,
                                                        CameraKit cameraKit, System.DateTime created, string userName,
                                                        bool isStartup) =>
            new CurvatureAnalysisUserViewData(viewName, cameraDirection, this, cameraKit, created, userName, isStartup);

        /// <summary>
        /// Returns a clone of this GeometryData.
        /// </summary>
        /// <returns>A clone of this GeometryData.</returns>
        public override GeometryData Clone() => new CurvatureAnalysisGeometryData(this);

        /// <summary>
        /// Writes this CurvatureAnalysisGeometryData to the specified BinaryWriter.
        /// </summary>
        /// <param name="graphics3DModel">The graphics3D model.</param>
        /// <param name="userViewWriter">The user view writer.</param>
        public override void Write(Graphics3DModel graphics3DModel, BinaryWriter userViewWriter)
        {
            // The model ID goes first so that Read can resolve the model before the base reads the
            // item states, which need the model to clone replacement shells.
            userViewWriter.Write(CurvatureAnalysisGraphicsModel.ID);
            base.Write(graphics3DModel, userViewWriter);
        }

        /// <summary>
        /// Reads the CurvatureAnalysisGeometryData from the specified BinaryReader.
        /// </summary>
        /// <param name="cadAssemblyItemModel">The CAD assembly item model.</param>
        /// <param name="userViewReader">The user view reader.</param>
        /// <param name="parentAssemblyItemModels">The parent assembly item models.</param>
        public override void Read(CADSubAssemblyRootItemModel cadAssemblyItemModel, BinaryReader userViewReader,
                                  List<AssemblyItemModel> parentAssemblyItemModels)
        {
            // The stored ID is mapped through GetUniqueId before the lookup, so the dictionary key
            // can differ from the written string; an ID with no entry makes the indexer throw
            // KeyNotFoundException.
            string id = cadAssemblyItemModel.GetUniqueId(userViewReader.ReadString());
            // This must be assigned before base.Read runs, because CloneReplacementEntity skips
            // every shell while IAnalysisGraphicsModel is null.
            CurvatureAnalysisGraphicsModel = cadAssemblyItemModel.Graphics3DModel.CurvatureAnalysisGraphicsModelsByID[id];

            base.Read(cadAssemblyItemModel, userViewReader, parentAssemblyItemModels);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CurvatureAnalysisGeometryData" /> class.
        /// </summary>
        /// <param name="geometryData">The geometry data to construct from.</param>
        public CurvatureAnalysisGeometryData(GeometryData geometryData)
            : base(geometryData,
                AssemblyItemState.AssemblyItemStateType.RenderMode | AssemblyItemState.AssemblyItemStateType.Transform |
                AssemblyItemState.AssemblyItemStateType.ReplacementEntity |
                AssemblyItemState.AssemblyItemStateType.Invisible | AssemblyItemState.AssemblyItemStateType.HidePoints |
                AssemblyItemState.AssemblyItemStateType.HideCurvesAndPolywires |
                AssemblyItemState.AssemblyItemStateType.HideSurfacesAndSolids |
                AssemblyItemState.AssemblyItemStateType.SectionCutMaterial |
                AssemblyItemState.AssemblyItemStateType.SectionProfileColor)
        {
            // Only a curvature source carries a graphics model; any other source leaves the model
            // null until Read or the setter assigns it.
            if (geometryData is CurvatureAnalysisGeometryData curvatureAnalysisData)
            {
                CurvatureAnalysisGraphicsModel = curvatureAnalysisData.CurvatureAnalysisGraphicsModel;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CurvatureAnalysisGeometryData" /> class.
        /// </summary>
        public CurvatureAnalysisGeometryData()
        {
        }

        #endregion
    }
}
