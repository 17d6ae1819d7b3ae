/*
 * Records the geometry state of a draft-angle analysis view by pairing the inherited analysis
 * geometry data with one DraftAngleAnalysisGraphicsModel. Write puts that model's ID into the
 * binary user-view stream ahead of the base data. Read takes the string back, maps it through
 * GetUniqueId, and looks the model up on the owning Graphics3DModel before passing the rest of the
 * stream to base.Read. Clone and the copy constructor carry the model over, and CreateUserViewData
 * wraps this instance in a DraftAngleAnalysisUserViewData.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SpinFire.Graphics.Models.Analysis;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;


namespace SpinFire.Graphics.Models.Views.Serialization
{
    public class DraftAngleAnalysisGeometryData : AnalysisGeometryData
    {
        
        #region DraftAngleAnalysisGraphicsModel Data Member
        // DraftAngleAnalysisGraphicsModel Data Member

        private DraftAngleAnalysisGraphicsModel _DraftAngleAnalysisGraphicsModel;

        /// <summary>
        /// Setting the model also assigns IAnalysisGraphicsModel, so after each assignment the
        /// typed field and the inherited member refer to the same model. Assign through this
        /// property rather than the field so the two stay in step.
        /// </summary>
        public DraftAngleAnalysisGraphicsModel DraftAngleAnalysisGraphicsModel
        {
            get
            {
                return _DraftAngleAnalysisGraphicsModel;
            }
            set
            {
                _DraftAngleAnalysisGraphicsModel = value;
                IAnalysisGraphicsModel = value;
            }
        }

        #endregion // DraftAngleAnalysisGraphicsModel Data Member


        #region GeometryData Members
        // GeometryData members

        public override GeometryDataType Type
        {
            get
            {
                return GeometryDataType.DraftAngleAnalysis;
            }
        }

        /// <summary>
        /// The model must be set before writing, because with it null, reading ID throws before any
        /// byte is written. The ID has to precede base.Write's data because Read consumes it first
        /// with ReadString, so changing the order misaligns every later read.
        /// </summary>
        public override void Write(Graphics3DModel graphics3DModel, BinaryWriter userViewWriter)
        {
            // Set the DraftAngleAnalysisGraphicsModel identifier in the stream
            userViewWriter.Write(DraftAngleAnalysisGraphicsModel.ID);

            // Continue writing
            base.Write(graphics3DModel, userViewWriter);
        }

        public override void Read(CADSubAssemblyRootItemModel cadAssemblyItemModel, BinaryReader userViewReader, List<AssemblyItemModel> parentAssemblyItemModels)
        {
            // The stored ID passes through GetUniqueId, and the dictionary is keyed by what that
            // returns rather than by the raw string from the stream.
            string draftAngleAnalysisGraphicsModelID = cadAssemblyItemModel.GetUniqueId(userViewReader.ReadString());
            // Assigning through the property also sets IAnalysisGraphicsModel, and it does so
            // before base.Read runs.
            DraftAngleAnalysisGraphicsModel = cadAssemblyItemModel.Graphics3DModel.DraftAngleAnalysisGraphicsModelsByID[draftAngleAnalysisGraphicsModelID];

            // Continue reading
            base.Read(cadAssemblyItemModel, userViewReader, parentAssemblyItemModels);
        }

        public override UserViewData CreateUserViewData(String viewName, Graphics3DView.CameraDirection cameraDirection, HPS.CameraKit cameraKit, DateTime created, String userName, Boolean isStartup)
        {
            // The new view data is given this instance as its Geometry.
            return new DraftAngleAnalysisUserViewData(viewName, cameraDirection, this, cameraKit, created, userName, isStartup);
        }

        public override GeometryData Clone()
        {
            // Cloning goes through the copy constructor below, so the copy gets the same
            // state-type mask and the same graphics model.
            return new DraftAngleAnalysisGeometryData(this);
        }
        #endregion // GeometryData Members


        #region Constructors
        // Constructors

        public DraftAngleAnalysisGeometryData(GeometryData geometryData)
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
            // Clone the DraftAngleAnalysisGeometryData
            DraftAngleAnalysisGeometryData draftAngleAnalysisGeometryData = geometryData as DraftAngleAnalysisGeometryData;
            // When the source is any other kind of GeometryData, only the base constructor's work
            // applies, and the draft-angle model stays null.
            if (draftAngleAnalysisGeometryData == null) return;

            // The source's model goes through the setter, so IAnalysisGraphicsModel is set on the
            // copy as well.
            DraftAngleAnalysisGraphicsModel = draftAngleAnalysisGeometryData.DraftAngleAnalysisGraphicsModel;
        }

        /// <summary>
        /// The draft-angle model stays null until Read or the setter assigns it.
        /// </summary>
        public DraftAngleAnalysisGeometryData()
        {
            //Empty constructor
        }
        #endregion // Constructors
    }
}
