/*
 * Keeps the geometry state of a wall-thickness analysis view: the analysis graphics model it
 * belongs to, plus per-item states that may carry an HPS ShellKey as their replacement entity.
 * Write and Read put that model's ID in the binary stream ahead of the base data and resolve it on
 * the owning Graphics3DModel. The copy constructor re-creates each shell replacement through
 * CloneReplacementEntity. Dispose detaches shells from the analysis model before disposing the
 * replacement entities.
 */
using System;
using System.Collections.Generic;
using System.IO;

using HPS;

using SpinFire.Graphics.Models.Analysis;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;


namespace SpinFire.Graphics.Models.Views.Serialization
{
    public class WallThicknessAnalysisGeometryData : AnalysisGeometryData
    {
        #region Data members
        // Data members
        private Boolean _Disposed;
        #endregion // Data members

        //  ************************************
        //  Data Member: WallThicknessAnalysisGraphicsModel

        #region WallThicknessAnalysisGraphicsModel Data Member
        // WallThicknessAnalysisGraphicsModel Data Member

        private WallThicknessAnalysisGraphicsModel _WallThicknessAnalysisGraphicsModel;

        /// <summary>
        /// Setting the model also assigns IAnalysisGraphicsModel, so after each assignment the
        /// typed field and the inherited member refer to the same model.
        /// </summary>
        public WallThicknessAnalysisGraphicsModel WallThicknessAnalysisGraphicsModel
        {
            get
            {
                return _WallThicknessAnalysisGraphicsModel;
            }
            set
            {
                _WallThicknessAnalysisGraphicsModel = value;
                IAnalysisGraphicsModel = value;
            }
        }

        #endregion // WallThicknessAnalysisGraphicsModel Data Member


        #region Methods
        // Methods

        protected override void Dispose(Boolean disposing)
        {
            // A repeat call returns at once and skips both the cleanup and base.Dispose.
            if (_Disposed) return;

            // The loop runs only when disposing is true. Otherwise only the flag is set before
            // base.Dispose.
            if (disposing)
            {
                foreach (var assemblyItemState in AssemblyItemStatesByAssemblyItemModel)
                {
                    // Only shell replacements are tied to the analysis model, so any other
                    // replacement entity goes straight to disposal.
                    ShellKey replacementShellKey = assemblyItemState.Value.ReplacementEntity as ShellKey;

                    if (replacementShellKey != null)
                    {
                        // Get the corresponding SurfaceItemModel with which the ShellKey is associated and remove them from the WallThicknessAnalysis
                        SurfaceItemModel replacementSurfaceItemModel = assemblyItemState.Key as SurfaceItemModel;
                        // Removal needs both a surface item as the key and an analysis model. A
                        // shell on any other item is disposed without being removed.
                        if (replacementSurfaceItemModel != null && WallThicknessAnalysisGraphicsModel != null)
                        {
                            // The shell is removed from the analysis model here, before the
                            // disposal that follows in the loop, so the key is still live when it
                            // is handed over.
                            WallThicknessAnalysisGraphicsModel.RemoveShellKey(replacementSurfaceItemModel, replacementShellKey);
                        }
                    }

                    ((HPS.Object)(assemblyItemState.Value.ReplacementEntity))?.Dispose();
                }
            }

            _Disposed = true;

            base.Dispose(disposing);
        }

        #endregion // Methods


        #region GeometryData Members
        // GeometryData members

        public override GeometryDataType Type
        {
            get
            {
                return GeometryDataType.WallThicknessAnalysis;
            }
        }

        /// <summary>
        /// The analysis model must be set before writing. Its ID goes first because Read takes it
        /// first with ReadString, and the base data follows.
        /// </summary>
        public override void Write(Graphics3DModel graphics3DModel, BinaryWriter userViewWriter)
        {
            // Set the WallThicknessAnalysisGraphicsModel identifier in the stream
            userViewWriter.Write(WallThicknessAnalysisGraphicsModel.ID);

            // Continue writing
            base.Write(graphics3DModel, userViewWriter);
        }

        public override void Read(CADSubAssemblyRootItemModel cadAssemblyItemModel, BinaryReader userViewReader, List<AssemblyItemModel> parentAssemblyItemModels)
        {
            // The ID is mapped through GetUniqueId before the lookup in
            // WallThicknessAnalysisGraphicsModelsByID.
            string wallThicknessAnalysisGraphicsModelID = cadAssemblyItemModel.GetUniqueId(userViewReader.ReadString());
            // Assigning through the property also sets IAnalysisGraphicsModel, and it does so
            // before base.Read runs.
            WallThicknessAnalysisGraphicsModel = cadAssemblyItemModel.Graphics3DModel.WallThicknessAnalysisGraphicsModelsByID[wallThicknessAnalysisGraphicsModelID];

            // Continue reading
            base.Read(cadAssemblyItemModel, userViewReader, parentAssemblyItemModels);
        }

        public override UserViewData CreateUserViewData(String viewName, Graphics3DView.CameraDirection cameraDirection, CameraKit cameraKit, DateTime created, String userName, Boolean isStartup)
        {
            // The new view data is given this instance as its Geometry.
            return new WallThicknessAnalysisUserViewData(viewName, cameraDirection, this, cameraKit, created, userName, isStartup);
        }

        public override GeometryData Clone()
        {
            // Cloning goes through the copy constructor, which also re-creates the shell
            // replacements.
            return new WallThicknessAnalysisGeometryData(this);
        }
        #endregion // GeometryData Members


        #region Constructors
        // Constructors

        public WallThicknessAnalysisGeometryData(GeometryData geometryData)
             : base(geometryData, AssemblyItemState.AssemblyItemStateType.RenderMode |
                                  AssemblyItemState.AssemblyItemStateType.Transform |
                                  AssemblyItemState.AssemblyItemStateType.ReplacementEntity |
                                  AssemblyItemState.AssemblyItemStateType.Invisible |
                                  AssemblyItemState.AssemblyItemStateType.HidePoints |
                                  AssemblyItemState.AssemblyItemStateType.HideCurvesAndPolywires |
                                  AssemblyItemState.AssemblyItemStateType.HideSurfacesAndSolids |
                                  AssemblyItemState.AssemblyItemStateType.SectionCutMaterial |
                                  AssemblyItemState.AssemblyItemStateType.SectionProfileColor)
        {
            // Clone the WallThicknessAnalysisGeometryData
            WallThicknessAnalysisGeometryData wallThicknessAnalysisGeometryData = geometryData as WallThicknessAnalysisGeometryData;
            // Any other kind of source leaves the analysis model null and skips shell cloning.
            if (wallThicknessAnalysisGeometryData == null) return;

            WallThicknessAnalysisGraphicsModel = wallThicknessAnalysisGeometryData.WallThicknessAnalysisGraphicsModel;
            // When the source has no analysis model, the shell replacements are left as they were
            // when the base constructor returned.
            if (WallThicknessAnalysisGraphicsModel == null) return;

            //clone the shell key being added as a replacement entity to the assembly item state custom replacement entity
            foreach (var assemblyStatesByItem in AssemblyItemStatesByAssemblyItemModel)
            {
                // The loop walks this instance's own states, as they stand once the base
                // constructor returns, looking for shell replacements on surface items.
                var replacementEntity = assemblyStatesByItem.Value.ReplacementEntity;
                ShellKey replacementShellKey = replacementEntity as ShellKey;

                if (replacementShellKey != null)
                {
                    SurfaceItemModel surfaceItemModel = assemblyStatesByItem.Key as SurfaceItemModel;

                    //Create a new ShellKey with the desired properties and send that to the clone function
                    if (surfaceItemModel != null)
                    {
                        // The name of the shell's owner is passed along, or null when Owner
                        // returns null. The state object given is this instance's state for that
                        // surface.
                        CloneReplacementEntity(surfaceItemModel, assemblyStatesByItem.Value, replacementEntity.Owner()?.Name());
                    }
                }
            }
        }

        /// <summary>
        /// The analysis model stays null until Read or the setter assigns it.
        /// </summary>
        public WallThicknessAnalysisGeometryData()
        {
            //Empty constructor
        }
        #endregion // Constructors
    }
}
