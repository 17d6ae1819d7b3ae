/*
 * Holds the geometry state of a model-compare view: the ModelCompareModel it shows, a slider
 * position, and per-item states limited to render mode, transform, visibility flags and section
 * colours. The binary stream carries the compare model's ID, then the slider value, then whatever
 * base.Write adds, and Read consumes them in that same order. Assigning a different compare model
 * prunes item states that belong to neither the main scene nor the compare scene. Item lookups
 * fall back to the compare scene. Showing and hiding the view toggle the compare model's display,
 * and showing also recolours tessellation comparisons.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media;

using SpinFire.IO.Data.Analysis.ModelCompare;
using SpinFire.Graphics.Models.Analysis;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;
using SpinFire.IO.Options.Visualization;

using static SpinFire.Graphics.Models.Views.AssemblyItemStates.AssemblyItemState;


namespace SpinFire.Graphics.Models.Views.Serialization
{
    public class ModelCompareGeometryData : GeometryData
    {
        /// <summary>
        /// These are the same flags the copy constructor passes. Unlike the draft-angle and
        /// wall-thickness masks, ReplacementEntity is absent, which matches the eight fields that
        /// WriteAssemblyItemStateData stores per item.
        /// </summary>
        public const AssemblyItemStateType ModelCompareGeometryDataAssemblyItemStateTypes =
            AssemblyItemStateType.RenderMode |
            AssemblyItemStateType.Transform |
            AssemblyItemStateType.Invisible |
            AssemblyItemStateType.HidePoints |
            AssemblyItemStateType.HideCurvesAndPolywires |
            AssemblyItemStateType.HideSurfacesAndSolids |
            AssemblyItemStateType.SectionCutMaterial |
            AssemblyItemStateType.SectionProfileColor;

        #region GeometryData Members
        // GeometryData members

        public override GeometryDataType Type => GeometryDataType.ModelCompare;

        /// <summary>
        /// Reports the constant above as the state types this geometry kind may hold.
        /// </summary>
        public override AssemblyItemStateType AllowedAssemblyItemStateTypes => ModelCompareGeometryDataAssemblyItemStateTypes;
        #endregion // GeometryData Members

        #region Data members

        // Data members
        private ModelCompareModel _ModelCompareModel;
        /// <summary>
        /// Carried through Write and Read as an Int32 and copied by the copy constructor. Nothing
        /// here limits its range.
        /// </summary>
        private int _SliderValue;
        #endregion

        public int SliderValue
        {
            get => _SliderValue;
            set => _SliderValue = value;
        }

        #region ModelCompareModel Data Member

        public ModelCompareModel ModelCompareModel
        {
            get => _ModelCompareModel;
            set
            {
                // Reassigning the current model does nothing, so pruning runs only on an actual
                // change to a non-null model. Setting null clears the reference and leaves the
                // states untouched.
                if (_ModelCompareModel != value)
                {
                    _ModelCompareModel = value;

                    // Remove all AssemblyItemModels from AssemblyItemStatesByAssemblyItemModel that are not in _ModelCompareModel.SceneItemModel
                    if (_ModelCompareModel != null)
                    {
                        UpdateAssemblyItemStatesByAssemblyItemModel();
                    }
                }
            }
        }
        #endregion // ModelCompareModel Data Member

        /// <summary>Removes the Assembly Item Models from the Dictionary that no longer exist
        /// Used in <see cref="ModelCompareModel"/> setter</summary>
        private void UpdateAssemblyItemStatesByAssemblyItemModel()
        {
            // ToArray takes a snapshot, so entries can be removed from the dictionary while the
            // loop runs.
            foreach (var assemblyItemStateByModel in AssemblyItemStatesByAssemblyItemModel.ToArray())
            {
                // The parent of each key's root CAD item decides whether the entry is kept. It
                // survives when that parent is the main Graphics3DModel scene or this compare
                // model's SceneItemModel; an item whose root sits under any other parent is
                // removed.
                AssemblyItemModel RootCADModelItemModel = assemblyItemStateByModel.Key.RootCADModelItemModel.Parent; //Gets the root of the Assembly Model
                if (RootCADModelItemModel != assemblyItemStateByModel.Key.Graphics3DModel.Scene && //Accept anything that isn't the Scene
                    RootCADModelItemModel != _ModelCompareModel.SceneItemModel) {  // Accept anything that isn't the Mode Compare Scene
                    AssemblyItemStatesByAssemblyItemModel.Remove(assemblyItemStateByModel.Key);
                }
            }
        }

        #region AssemblyItemState Methods

        /// <summary>
        /// The base lookup runs first. Only when it fails is the path searched under the compare
        /// model's scene item, and that second call then fills assemblyItemModel. ModelCompareModel
        /// must be set for the fallback to run without throwing.
        /// </summary>
        protected override Boolean TryGetAssemblyItemModel(string[] assemblyPath, out AssemblyItemModel assemblyItemModel, AssemblyItemModel parentAssemblyItemModel)
        {
            return base.TryGetAssemblyItemModel(assemblyPath, out assemblyItemModel, parentAssemblyItemModel) ||
                   Graphics3DModel.TryGetAssemblyItemModel(assemblyPath, ModelCompareModel.SceneItemModel, out assemblyItemModel);
        }

        #endregion // AssemblyItemState Methods

        #region Read and Write AssemblyItemState

        /// <summary>
        /// One value is written per allowed state type, in a fixed order that
        /// ReadAssemblyItemStateData repeats exactly. Adding, dropping or reordering a field here
        /// without the same change there misaligns every following item in the stream.
        /// </summary>
        protected override void WriteAssemblyItemStateData(BinaryWriter userViewWriter, AssemblyItemState assemblyItemState, AssemblyItemModel assemblyItemModel)
        {
            // Write assembly item state data
            userViewWriter.Write((int?)assemblyItemState.RenderMode);
            userViewWriter.Write(assemblyItemState.TransformMatrixElements);
            userViewWriter.Write(assemblyItemState.IsInvisible);
            userViewWriter.Write(assemblyItemState.HidePoints);
            userViewWriter.Write(assemblyItemState.HideCurvesAndPolywires);
            userViewWriter.Write(assemblyItemState.HideSurfacesAndSolids);
            userViewWriter.Write(assemblyItemState.SectionCutMaterial);
            userViewWriter.Write(assemblyItemState.SectionProfileColor);
        }

        protected override void ReadAssemblyItemStateData(BinaryReader userViewReader, out AssemblyItemState assemblyItemState, AssemblyItemModel assemblyItemModel)
        {
            // A fresh state is built for each item, so nothing carries over from the previous one.
            // ReplacementEntity is not set because it is never written.
            assemblyItemState = new AssemblyItemState();

            // Read assembly item state data
            assemblyItemState.RenderMode = (RenderMode?)userViewReader.ReadNullableInt32();
            // The transform is read back as a fixed 16 doubles.
            assemblyItemState.TransformMatrixElements = userViewReader.ReadArrayDouble(16);
            assemblyItemState.IsInvisible = userViewReader.ReadBoolean();
            assemblyItemState.HidePoints = userViewReader.ReadBoolean();
            assemblyItemState.HideCurvesAndPolywires = userViewReader.ReadBoolean();
            assemblyItemState.HideSurfacesAndSolids = userViewReader.ReadBoolean();
            assemblyItemState.SectionCutMaterial = userViewReader.ReadBoolean();
            assemblyItemState.SectionProfileColor = userViewReader.ReadSFColor();
        }
        #endregion // Read and Write AssemblyItemState

        #region GeometryData
        // GeometryData

        public override void Write(Graphics3DModel graphics3DModel, BinaryWriter userViewWriter)
        {
            // Set the ModelCompareModel guid in the stream
            userViewWriter.Write(ModelCompareModel.ID);
            // ModelCompareModel must be non-null when Write runs. The slider value sits after the
            // compare model ID and before the base data, which is exactly where Read takes it with
            // ReadInt32.
            userViewWriter.Write(SliderValue);
            // Continue writing
            base.Write(graphics3DModel, userViewWriter);
        }

        public override void Read(CADSubAssemblyRootItemModel cadAssemblyItemModel, BinaryReader userViewReader, List<AssemblyItemModel> parentAssemblyItemModels)
        {
            // The ID is mapped through GetUniqueId before the lookup in ModelCompareModelsByGuid.
            string modelCompareModelGuid = cadAssemblyItemModel.GetUniqueId(userViewReader.ReadString());
            // The setter prunes item states at this point, before base.Read runs, so this
            // assignment does not prune any states that base.Read adds afterwards.
            ModelCompareModel = cadAssemblyItemModel.Graphics3DModel.ModelCompareModelsByGuid[modelCompareModelGuid];
            SliderValue = userViewReader.ReadInt32();
            
            // Continue reading
            base.Read(cadAssemblyItemModel, userViewReader, parentAssemblyItemModels);
        }

        public override UserViewData CreateUserViewData(string viewName, Graphics3DView.CameraDirection cameraDirection, HPS.CameraKit cameraKit, DateTime created, string userName, bool isStartup)
        {
            // The new view data is given this instance as its Geometry.
            return new ModelCompareUserViewData(viewName, cameraDirection, this, cameraKit, created, userName, isStartup);
        }

        public override GeometryData Clone()
        {
            // Cloning goes through the copy constructor, which takes the compare model without
            // running the setter's pruning.
            return new ModelCompareGeometryData(this);
        }
        #endregion // GeometryData

        #region Actions

        public override void ShowExtendedGeometryInView(Graphics3DView graphics3DView)
        {
            // Shows the compare model in the given view. The recolouring that follows applies only
            // to tessellation comparisons.
            ModelCompareModel.ShowInView(graphics3DView, true);
            // For tessellation comparisons, the added, unchanged and removed segments are
            // recoloured from the colours held in ModelCompareData.
            if (ModelCompareModel.Type == ModelCompareType.Tessellation)
            {
                //Re-color segments to match color scheme from the compare data
                ModelCompareModel.SetSegmentColors(ModelCompareModel.ModelCompareColor.Added, ModelCompareModel.ModelCompareData.AddedColor);
                ModelCompareModel.SetSegmentColors(ModelCompareModel.ModelCompareColor.Unchanged, ModelCompareModel.ModelCompareData.UnchangedColor);
                ModelCompareModel.SetSegmentColors(ModelCompareModel.ModelCompareColor.Removed, ModelCompareModel.ModelCompareData.RemovedColor);
            }
        }

        public override void HideExtendedGeometryInView(Graphics3DView graphics3DView)
        {
            // Hiding calls ShowInView with false and does no recolouring.
            ModelCompareModel.ShowInView(graphics3DView, false);
        }
        #endregion //Actions

        #region Constructors
        // Constructors

        public ModelCompareGeometryData(GeometryData geometryData)
             : base(geometryData, AssemblyItemState.AssemblyItemStateType.RenderMode |
                                  AssemblyItemState.AssemblyItemStateType.Transform |
                                  AssemblyItemState.AssemblyItemStateType.Invisible |
                                  AssemblyItemState.AssemblyItemStateType.HidePoints |
                                  AssemblyItemState.AssemblyItemStateType.HideCurvesAndPolywires |
                                  AssemblyItemState.AssemblyItemStateType.HideSurfacesAndSolids |
                                  AssemblyItemState.AssemblyItemStateType.SectionCutMaterial |
                                  AssemblyItemState.AssemblyItemStateType.SectionProfileColor, false)
        {
            // Clone the ModelCompareGeometryData
            ModelCompareGeometryData modelCompareGeometryData = geometryData as ModelCompareGeometryData;
            // Copying from another compare geometry takes its model and slider value. The model
            // goes straight into the field, skipping the setter, so no pruning runs during a
            // clone. Any other source leaves the model null and the slider at 0.
            if (modelCompareGeometryData != null)
            {
                _ModelCompareModel = modelCompareGeometryData.ModelCompareModel;
                SliderValue = modelCompareGeometryData.SliderValue;
            }
        }

        /// <summary>
        /// The compare model stays null and the slider stays at 0 until Read or the setters assign
        /// them.
        /// </summary>
        public ModelCompareGeometryData()
        {
            //Empty constructor
        }
        #endregion // Constructors
    }
}
