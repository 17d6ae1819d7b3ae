using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using HPS;
using SpinFire.Exchange.IO;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Models.Annotations;
using SpinFire.Graphics.Models.Assembly.Serialization;
using SpinFire.Graphics.Utilities;
using SpinFire.LinearAlgebra;
using Convert = SpinFire.Exchange.IO.Convert;

namespace SpinFire.Graphics.Models.Assembly
{
    /// <summary>
    /// The implementation of CAD model item model for assembly tree item.
    /// </summary>
    public partial class CADModelItemModel : CADSubAssemblyRootItemModel
    {
        private string _fileName;
        private bool _disposed;
        private SpinFire.Graphics.Models.Assembly.Serialization.ExternalMetadataAssemblyData _externalMetadataAssemblyData;
        private HPS.Exchange.CADModel _CADModel;
        /// <summary>
        /// The PMI items organized by STEP IDs.
        /// </summary>
        private Dictionary<string, PMIItemModel> originalPMIItemModelsById;
        
        /// <summary>
        /// The underlying CAD model.
        /// </summary>
        public override HPS.Exchange.CADModel CADModel
        {
            get => _CADModel;
            protected set => _CADModel = value;
        }

        /// <summary>
        /// Determines whether the object is a subassembly in the assembly tree.
        /// </summary>
        public override bool IsSubassembly => false;

        /// <summary>
        /// Determines whether the handle IDs should be substituted or not.
        /// It is used for CADModels which weren't converted, so the assembly IDs of the primary CADmodels and the currently loaded one are equivalent
        /// and should not be substituted.
        /// </summary>
        public bool IsAssemblyIDsSubstitutionRequired { get; set; }

        /// <summary>
        /// Stores the list of all <see cref="SubassemblyItemModel"/> objects associated with the object.
        /// </summary>
        public List<SubassemblyItemModel> SubassemblyItemModels { get; private set; }
        
        /// <summary>
        /// The PMI items organized by STEP IDs.
        /// </summary>
        public Dictionary<string, PMIItemModel> OriginalPMIItemModelsById
        {
            get => originalPMIItemModelsById;
            private set => originalPMIItemModelsById = value;
        }

        /// <summary>
        /// The counter of changes while performing wall thickness analysis on the model.
        /// </summary>
        public int WallThicknessAnalysisCounter { get; set; }

        /// <summary>
        /// The counter of changes while performing curvature analysis on the model.
        /// </summary>
        public int CurvatureAnalysisCounter { get; set; }

        /// <summary>
        /// Determines whether the product occurrence matrix was set to the object.
        /// </summary>
        public bool IsProductOccurrenceMatrixSet { get; set; }

        /// <summary>
        /// The data for external metadata assembly tree. This data represents the structure
        /// of assembly tree before XPlorer tool execution.
        /// </summary>
        public override ExternalMetadataAssemblyData ExternalMetadataAssemblyData
        {
            get
            {
                return _externalMetadataAssemblyData ?? (_externalMetadataAssemblyData = GetExternalMetadataAssemblyData(true, true));
            }
        }

        /// <summary>
        /// Applies the line color that is different from the face color.
        /// </summary>
        private static void ApplyDiffuseMaterialMappingColor(SegmentKey segmentKey)
        {
            // Without a material mapping on the style segment there is nothing to split, so no
            // style is pushed.
            if (!segmentKey.ShowMaterialMapping(out MaterialMappingKit materialMappingKit))
            {
                return;
            }

            // The style segment is created lazily and only if a line or face color exists; each
            // lock keeps its color from being overridden by inherited material settings.
            SegmentKey diffuseStyleSegmentKey = null;

            if (materialMappingKit.ShowLineColor(out Material.Type lineColorType, out RGBAColor lineColor, out _) 
                && lineColorType != Material.Type.None)
            {
                diffuseStyleSegmentKey = Database.CreateRootSegment();
                diffuseStyleSegmentKey.GetMaterialMappingControl().SetLineColor(lineColor);
                diffuseStyleSegmentKey.GetAttributeLockControl().SetLock(AttributeLock.Type.MaterialMapping | AttributeLock.Type.MaterialMappingPoint | AttributeLock.Type.MaterialMappingLine);
            }

            if (materialMappingKit.ShowFrontFaceChannel(Material.Channel.DiffuseColor, out Material.Type faceColorType, out RGBAColor faceColor, out _, out _) 
                && faceColorType != Material.Type.None)
            {
                if (diffuseStyleSegmentKey == null)
                {
                    diffuseStyleSegmentKey = Database.CreateRootSegment();
                }

                diffuseStyleSegmentKey.GetMaterialMappingControl().SetFaceColor(faceColor);
                diffuseStyleSegmentKey.GetAttributeLockControl().SetLock(AttributeLock.Type.MaterialMapping | AttributeLock.Type.MaterialMappingFace);
            }

            if (diffuseStyleSegmentKey != null)
            {
                // The segment is pushed under the diffuse style id so it can later be found by
                // that id.
                segmentKey.GetStyleControl().PushSegment(diffuseStyleSegmentKey, SpinFire.Graphics.Managers.SegmentStyleManager.RenderingCondition);
            }
        }

        /// <summary>
        /// Applies the material mapping data from the STEP file
        /// by assigning a color to the face channel of a <see cref="MaterialMappingKit"/> object.
        /// </summary>
        protected static void UpdateDefaultMaterialAttributes(SegmentKey segmentKey)
        {
            if (!segmentKey.ShowMaterialMapping(out MaterialMappingKit materialMappingKit))
                return;

            // Line and edge colors are set to the diffuse face color, so edges match faces unless
            // a diffuse style overrides them.
            if (!materialMappingKit.ShowFrontFaceChannel(Material.Channel.DiffuseColor, out Material.Type colorType,
                out RGBAColor color, out _, out _))
                return;

            if (colorType != Material.Type.None)
                segmentKey.GetMaterialMappingControl().SetLineColor(color).SetEdgeColor(color);
        }

        /// <summary>
        /// Applies diffuse styles.
        /// </summary>
        private void UpdateCADModelStyles()
        {
            UpdateDefaultStyles(CADModel);
        }

        /// <summary>
        /// Disposes STEP model.
        /// </summary>
        private void DisposeSTEPModel()
        {
            IntPtr exchangeEntity = IntPtr.Zero;

            // Copying HPS::Exchange::CADModel doesn't copy the Exchange entity.
            // So Exchange entity must be owned only by the original HPS.Exchange.CADModel object.
            // HPS.Exchange.CADModel created for handled CAD file cannot own the Exchange entity, because the whole document would be deleted when the entity is deleted.
            // However, DisposeEntity() must be called at some point till the entity is owned by the HPS.Exchange.CADModel.
            if (!CADModel.GetEntityOwnership())
            {
                exchangeEntity = CADModel.GetExchangeEntity();
            }

            // Deleting HPS.Exchange.CADModel will delete only the model and keep the underlying Exchange entity.
            CADModel.Delete();
            CADModel.Dispose();
            CADModel = null;

            // Here the Exchange entity is disposed.
            if (exchangeEntity != IntPtr.Zero)
            {
                Convert.DisposeEntity(exchangeEntity, out _);
            }
        }

        protected override void UpdateCADModelID(IntPtr exchangeEntity)
        {
            // IDs are updated only when this model's Id is already used by a loaded CAD model;
            // otherwise nothing changes and substitution stays off.
            if (Graphics3DModel.CADModelItemModels.All(a => a.Id != Id))
            {
                return;
            }

            IsAssemblyIDsSubstitutionRequired = true;
            base.UpdateCADModelID(exchangeEntity);
        }

        /// <summary>
        /// The actual implementation of the dispose pattern.
        /// </summary>
        /// <param name="disposing">Determines whether the object should be disposed.</param>
        protected override void Dispose(bool disposing)
        {
            // Repeated Dispose calls return here, so the CAD model is deleted only once.
            if (_disposed)
            {
                return;
            }

            // Clean up managed resources
            if (disposing)
            {
                if (SubassemblyItemModels != null)
                {
                    foreach (var subassemblyItemModel in SubassemblyItemModels)
                    {
                        subassemblyItemModel.Dispose();
                    }

                    SubassemblyItemModels.Clear();
                    SubassemblyItemModels = null;
                }

                if (OriginalPMIItemModelsById != null)
                {
                    OriginalPMIItemModelsById.Clear();
                    OriginalPMIItemModelsById = null;
                }

                // Only the CADModel type owns its CAD data; derived types sharing the CAD model
                // through the copy constructor do not delete it.
                if (Type == AssemblyItemType.CADModel)
                {
                    DisposeSTEPModel();
                }
            }

            _disposed = true;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Applies diffuse styles if necessary. Provide the <paramref name="cadModel"/> object as a parameter.
        /// </summary>
        public static void UpdateDefaultStyles(CADModel cadModel)
        {
            cadModel.GetModel().GetLibraryKey().Subsegment("styles").ShowSubsegments(out SegmentKey[] styleSegmentKeys);

            foreach (var styleSegmentKey in styleSegmentKeys)
            {
                if (styleSegmentKey.Name().StartsWith("pmi_diffuse"))
                {
                    ApplyDiffuseMaterialMappingColor(styleSegmentKey);
                }
                else
                {
                    UpdateDefaultMaterialAttributes(styleSegmentKey);
                }
            }
        }

        /// <summary>
        /// Gets the file name.
        /// </summary>
        /// <returns>Returns the file name.</returns>
        public override string GetFileName()
        {
            return _fileName ?? (_fileName = GetFileNameFromMetadata());
        }

        /// <summary>
        /// Reloads the assembly item with a new HPS.Component object.
        /// </summary>
        /// <param name="newComponent">The new HPS.Component to reload with.</param>
        /// <param name="newKey">The new HPS.Key object which is associated with the new HPS.Component.</param>
        public override void ReloadComponent(Component newComponent, Key newKey = null)
        {
            // The old CAD model is deleted and the children removed from the end of the list
            // before the new component is loaded, so the tree is rebuilt from the new data only.
            DisposeSTEPModel();

            for (var i = _children.Count - 1; i >= 0; i--)
            {
                if (_children[i].AssemblyItemViewModel != null)
                {
                    _children[i].AssemblyItemViewModel.Remove();
                }

                _children.RemoveAt(i);
            }

            CADModel = new HPS.Exchange.CADModel(newComponent);
            base.ReloadComponent(newComponent, newKey);
            // The new model segment is included under the scene's model segment so it is drawn.
            Graphics3DModel.ModelSegmentKey.IncludeSegment(CADModel.GetModel().GetSegmentKey());
        }

        /// <summary>
        /// Returns the key path for the current CADModelItemModel.
        /// </summary>
        public override KeyPath GetKeyPath()
        {
            // The key path is cached after the first build.
            if (_keyPath != null)
            {
                return _keyPath;
            }

            // For an item directly under the scene the path is built from the item key and, when
            // the model is included into the scene's model segment, from that include key and
            // segment.
            if (Parent is { Type: AssemblyItemType.Scene })
            {
                _keyPath = new KeyPath();
                _keyPath.PushBack(Key);

                var includeKey = GraphicsModel.GetIncludeKey(SegmentKey, Graphics3DModel.ModelSegmentKey);
                if (includeKey != null)
                {
                    _keyPath.PushBack(includeKey)
                        .PushBack(Graphics3DModel.ModelSegmentKey);
                }

                return _keyPath;
            }

            return base.GetKeyPath();
        }

        /// <summary>
        /// Changes the value of capture condition to the unique value for the specified view.
        /// </summary>
        /// <param name="conditionalExpression">The conditional expression containing capture condition.</param>
        /// <returns>Returns a new conditional expression containing the unique capture value.</returns>
        public ConditionalExpression ChangeConditionValuesOnUnique(ConditionalExpression conditionalExpression)
        {
            var type = conditionalExpression.Type();
            // A single term is rebuilt with the unique condition value; a term without a condition
            // is returned unchanged.
            if (type == HPS.Type.ConditionalExpressionTerm)
            {
                if (conditionalExpression.ShowCondition(out string condition))
                {
                    return new ConditionalExpression(GetUniqueCaptureConditionValue(condition));
                }

                return conditionalExpression;
            }

            if (conditionalExpression.ShowOperands(out ConditionalExpression[] operands))
            {
                var modified = false;
                for (var i = 0; i < operands.Length; i++)
                {
                    var valueKeyCondition = ChangeConditionValuesOnUnique(operands[i]);
                    // Operands are compared by reference, so a new expression is built only when
                    // some operand was replaced; otherwise the original is returned.
                    if (valueKeyCondition != operands[i])
                    {
                        operands[i] = valueKeyCondition;
                        modified = true;
                    }
                }

                if (modified)
                {
                    // NOT uses one operand and the rest use two; any other operator type returns
                    // the original expression unchanged.
                    switch (type)
                    {
                        case HPS.Type.ConditionalExpressionNot:
                            return ConditionalExpression.NOT(operands[0]);
                        case HPS.Type.ConditionalExpressionAnd:
                            return ConditionalExpression.AND(operands[0], operands[1]); 
                        case HPS.Type.ConditionalExpressionOr:
                            return ConditionalExpression.OR(operands[0], operands[1]); 
                        case HPS.Type.ConditionalExpressionXor:
                            return ConditionalExpression.XOR(operands[0], operands[1]); 
                    }
                }
            }

            return conditionalExpression;
        }

        /// <summary>
        /// Updates the transparency of <see cref="CADModelItemModel"/> object
        /// according to the alpha value of the child <see cref="SolidItemModel"/> object.
        /// This should be called only when the <see cref="CADModelItemModel"/> object has only one child that is a solid model.
        /// </summary>
        public void UpdateAlpha(int viewIndex = -1)
        {
            // Alpha is copied from the only child, and only when it differs from this item's
            // alpha.
            if (Children.Count == 1 && !Math3DUtilities.Equal(Alpha, Children[0].Alpha))
            {
                Graphics3DModel.SetAlphaForAssemblyItem(this, Children[0].Alpha, viewIndex, false);
            }
        }

        /// <summary>
        /// Removes <see cref="ViewItemModel"/> object and its children. It will also process any further operations which depend on the CAD model hierarchy changes.
        /// </summary>
        /// <param name="viewItemModel">The <see cref="ViewItemModel"/> object.</param>
        public override void RemoveView(ViewItemModel viewItemModel)
        {
            base.RemoveView(viewItemModel);

            var annotationPlaneItemModel = (PlaneItemModel)viewItemModel.AnnotationPMIItemModel;
            // An annotation plane left with no PMI items once the view is gone is removed too.
            if (annotationPlaneItemModel?.PMIItemModels.Count == 0)
            {
                annotationPlaneItemModel.Remove();
            }
        }

        /// <summary>
        /// <para>Fixes the styles of pmi_* and views_* segments to make pmi_* styles always have higher priority.</para>
        /// </summary>
        public void FixPMIsVisibility(IEnumerable<AssemblyItemModel> excludedAssemblyItems)
        {
            // Every PMI and view item in the model is fixed; excludedAssemblyItems is not read.
            GetAllAssemblyItemsByTwoTypes<AssemblyItemModel>(AssemblyItemType.PMI, AssemblyItemType.View).Apply(a => a.FixVisibility());
        }

        /// <summary>
        /// Constructs the existing object as a child of the <see cref="GraphicsModel"/> object.
        /// </summary>
        /// <param name="cadModelItemModel">The <see cref="CADModelItemModel"/> object.</param>
        /// <param name="parent">The parent <see cref="GraphicsModel"/> object.</param>
        protected CADModelItemModel(CADModelItemModel cadModelItemModel, AssemblyBranchItemModel parent) : base(null, cadModelItemModel, parent)
        {
            // The copy shares the CAD model with the source and gets its own empty sub-assembly
            // and PMI lists.
            CADModel = cadModelItemModel.CADModel;

            SubassemblyItemModels = new List<SubassemblyItemModel>();
            OriginalPMIItemModelsById = new Dictionary<string, PMIItemModel>();
        }

        /// <summary>
        /// Constructs the <see cref="CADModelItemModel"/> as the root item in the tree that also includes 3DGraphics.
        /// </summary>
        /// <param name="graphics3DModel">The parent <see cref="Graphics3DModel"/> object.</param>
        /// <remarks>Use this constructor for the new empty document.</remarks>
        protected CADModelItemModel(AssemblyItemType type, Graphics3DModel graphics3DModel, string name, HPS.Exchange.CADModel cadModel, AssemblyBranchItemModel parent) : base(type, graphics3DModel, null, name, cadModel, parent)
        {
            CADModel = cadModel;
            // Apply diffuse styles if present

            UpdateCADModelStyles();
            UpdateDefaultMaterialAttributes(SegmentKey);

            SubassemblyItemModels = new List<SubassemblyItemModel>();
            OriginalPMIItemModelsById = new Dictionary<string, PMIItemModel>();
        }

        /// <summary>
        /// Constructs the <see cref="CADModelItemModel"/> as the root item in the tree that also includes 3DGraphics.
        /// </summary>
        /// <param name="graphics3DModel">The parent <see cref="Graphics3DModel"/> object.</param>
        /// <remarks>Use this constructor for the new empty document.</remarks>
        public CADModelItemModel(Graphics3DModel graphics3DModel, string name, HPS.Exchange.CADModel cadModel, AssemblyBranchItemModel parent) : this(AssemblyItemType.CADModel, graphics3DModel, name, cadModel, parent)
        {
        }
    }
}
