using System.IO;

using HPS;

using SpinFire.Graphics.Models.Views.AssemblyItemStates;
using SpinFire.IO.Options.Visualization;
using SpinFire.Graphics.Interfaces;
using UnitsNet;
using SpinFire.Graphics.Models.Assembly;

// ReSharper disable once CheckNamespace

namespace SpinFire.Graphics.Models.Views.Serialization
{
    /// <summary>
    /// Describes Analysis Graphics data in a Graphics3DModel.
    /// </summary>
    public class AnalysisGeometryData : GeometryData
    {
        /// <summary>
        /// The allowed state types for analysis.
        /// </summary>
        public const AssemblyItemState.AssemblyItemStateType AnalysisAssemblyItemStateTypes = AssemblyItemState.AssemblyItemStateType.RenderMode |
                        AssemblyItemState.AssemblyItemStateType.Transform | AssemblyItemState.AssemblyItemStateType.ReplacementEntity |
                        AssemblyItemState.AssemblyItemStateType.Invisible | AssemblyItemState.AssemblyItemStateType.HidePoints |
                        AssemblyItemState.AssemblyItemStateType.HideCurvesAndPolywires | AssemblyItemState.AssemblyItemStateType.HideSurfacesAndSolids |
                        AssemblyItemState.AssemblyItemStateType.SectionCutMaterial | AssemblyItemState.AssemblyItemStateType.SectionProfileColor;


        /// <summary>
        /// The search options kit to find surfaces.
        /// </summary>
        protected static SearchOptionsKit _searchOptionsKit;

        /// <summary>
        /// The Analysis Graphics3DModel.
        /// </summary>
        private IAnalysisGraphicsModel _analysisGraphicsModel;

        /// <summary>
        /// Gets or sets the Analysis Graphics model.
        /// </summary>
        /// <value>The Analysis Graphics model.</value>
        public IAnalysisGraphicsModel IAnalysisGraphicsModel
        {
            get => _analysisGraphicsModel;
            set => _analysisGraphicsModel = value;
        }

        /// <summary>
        /// Gets the allowed render modes.
        /// </summary>
        /// <value>The allowed render modes.</value>
        public override AssemblyItemState.AssemblyItemStateType AllowedAssemblyItemStateTypes => AnalysisAssemblyItemStateTypes;

        #region Methods

        /// <summary>
        /// Write the state of this AssemblyItemModel.
        /// </summary>
        /// <param name="userViewWriter">The user view writer.</param>
        /// <param name="assemblyItemState">State of the assembly item.</param>
        /// <param name="assemblyItemModel"> assembly Item Model.</param>
        protected override void WriteAssemblyItemStateData(BinaryWriter userViewWriter, AssemblyItemState assemblyItemState, AssemblyItemModel assemblyItemModel)
        {
            // The field order here must match ReadAssemblyItemStateData exactly; the optional
            // replacement name comes last and only for surfaces.
            userViewWriter.Write((int?)assemblyItemState.RenderMode);

            userViewWriter.Write(assemblyItemState.TransformMatrixElements);

            userViewWriter.Write(assemblyItemState.IsInvisible);

            userViewWriter.Write(assemblyItemState.HidePoints);

            userViewWriter.Write(assemblyItemState.HideCurvesAndPolywires);

            userViewWriter.Write(assemblyItemState.HideSurfacesAndSolids);

            userViewWriter.Write(assemblyItemState.SectionCutMaterial);

            userViewWriter.Write(assemblyItemState.SectionProfileColor);

            if (assemblyItemModel.IsSurface())
            {
                // An empty string stands for no replacement, and reading treats it that way, so
                // surfaces always get a string to keep the stream aligned.
                userViewWriter.Write(assemblyItemState.ReplacementEntity != null ? assemblyItemState.ReplacementEntity.Owner().Name() : string.Empty);
            }
        }

        /// <summary>
        /// Reads the state of this AssemblyItemModel.
        /// </summary>
        /// <param name="userViewReader">The user view reader.</param>
        /// <param name="assemblyItemState">State of the assembly item.</param>
        /// <param name="assemblyItemModel"> assembly Item Model.</param>
        protected override void ReadAssemblyItemStateData(BinaryReader userViewReader, out AssemblyItemState assemblyItemState, AssemblyItemModel assemblyItemModel)
        {
            assemblyItemState = new AssemblyItemState()
            {
                RenderMode = (RenderMode?)userViewReader.ReadNullableInt32(),
                TransformMatrixElements = userViewReader.ReadArrayDouble(16),
                IsInvisible = userViewReader.ReadBoolean(),
                HidePoints = userViewReader.ReadBoolean(),
                HideCurvesAndPolywires = userViewReader.ReadBoolean(),
                HideSurfacesAndSolids = userViewReader.ReadBoolean(),
                SectionCutMaterial = userViewReader.ReadBoolean(),
                SectionProfileColor = userViewReader.ReadSFColor(),
            };

            // The null check is only on the read side; a null item model skips reading the name,
            // which misaligns the stream if one was written.
            if (assemblyItemModel?.IsSurface() == true)
            {
                string entitySegmentName = userViewReader.ReadString();
                CloneReplacementEntity(assemblyItemModel, assemblyItemState, entitySegmentName);
            }
        }

        /// <summary>
        /// Copies the surface key within the analysisGrapicsModel and clones it to the segment based on the segmentName.
        /// updates the replacementEntity.
        /// </summary>
        /// <param name="assemblyItemModel">The assembly Item Model.</param>
        /// <param name="assemblyItemState">The assemblyItemState.</param>
        /// <param name="entitySegmentName">The entitySegmentName.</param>
        protected void CloneReplacementEntity(AssemblyItemModel assemblyItemModel, AssemblyItemState assemblyItemState, string entitySegmentName)
        {
            // Any unmet condition leaves ReplacementEntity unset without an error, including when
            // the graphics model has not yet been assigned.
            if (assemblyItemModel?.IsSurface() == true && !string.IsNullOrEmpty(entitySegmentName) && IAnalysisGraphicsModel != null)
            {
                // The subsegment is looked up by the saved owner segment name, under the analysis
                // model's segment.
                SegmentKey subSegmentKey = IAnalysisGraphicsModel.ModelSegmentKey.Subsegment(entitySegmentName, false);
                if (subSegmentKey != null && subSegmentKey.Type().Equals(HPS.Type.SegmentKey))
                {
                    if (subSegmentKey.Find(_searchOptionsKit, out SearchResults searchResults) > 0)
                    {
                        SearchResultsIterator iterator = searchResults.GetIterator();
                        if (iterator.IsValid())
                        {
                            Key shellKey = iterator.GetItem();
                            if (shellKey.Type().Equals(HPS.Type.ShellKey))
                            {
                                var replacementShellKey = new ShellKey(shellKey);
                                assemblyItemState.ReplacementEntity = replacementShellKey;
                                // The new shell is registered with the analysis model so it can be
                                // shown and hidden along with the model.
                                this.IAnalysisGraphicsModel.AddShellKey((SurfaceItemModel)assemblyItemModel, replacementShellKey);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows the AnalysisGraphicsModel in the specified view.
        /// </summary>
        /// <param name="graphics3DView">The 3D graphics view to show the geometry in.</param>
        public override void ShowExtendedGeometryInView(Graphics3DView graphics3DView)
        {
            IAnalysisGraphicsModel.ShowInView(graphics3DView, show: true);
        }

        /// <summary>
        /// Hides the AnalysisGraphicsModel in the specified view.
        /// </summary>
        /// <param name="graphics3DView">The 3D graphics view to show the geometry in.</param>
        public override void HideExtendedGeometryInView(Graphics3DView graphics3DView)
        {
            IAnalysisGraphicsModel.ShowInView(graphics3DView, show: false);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalysisGeometryData"/> class.
        /// </summary>
        public AnalysisGeometryData(GeometryData geometryData, AssemblyItemState.AssemblyItemStateType allowedStateTypes) : base(geometryData, allowedStateTypes, true) { }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalysisGeometryData"/> class.
        /// </summary>
        public AnalysisGeometryData() { }

        /// <summary>
        /// The search kit is built once and shared by every instance: it finds shells in
        /// subsegments relative to the searched segment.
        /// </summary>
        static AnalysisGeometryData()
        {
            _searchOptionsKit = new SearchOptionsKit()
            .SetBehavior(Search.Behavior.ExternalRelative)
            .SetCriteria(Search.Type.Shell)
            .SetSearchSpace(Search.Space.Subsegments);
        }
    }
}
