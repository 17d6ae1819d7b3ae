namespace SpinFire.Graphics.Models.Features
{
    #region Using Statements

    using SpinFire.Graphics.Models.Assembly;
    using System.Linq;

    #endregion

    /// <summary> This model holds all of the needed information about an 
    /// assembly feature branch item.</summary>
    public partial class FeatureBranchModel : AssemblyBranchItemModel
    {
        private readonly FeatureTranslator.TranslatedFeature _translatedFeature;
        private readonly FeatureTreeModel _featureTreeModel;
        private FeatureModel.FeatureType _type;
        private readonly nint _exchangeEntity;
        /// <summary>
        /// Filled on first access to ConnectedModels and then reused; it is never refreshed, so
        /// items added to the tree later are not picked up.
        /// </summary>
        private AssemblyItemModel[] ConnectedModelsLocal;

        /// <summary> Gets the feature type.</summary>
        /// <value> The feature type.</value>
        internal FeatureModel.FeatureType Type
        {
            get => _type;
            set => _type = value;
        }

        /// <summary> Gets the feature exchange entity that this feature corresponds to.</summary>
        /// <value> The feature exchange entity.</value>
        public nint ExchangeEntity => _exchangeEntity;

        /// <summary> Gets the position of the feature among its siblings, as its user data is numbered.</summary>
        public int Index { get; private set; }

        /// <summary> Gets the connected models that this item is connected to.</summary>
        /// <value> The connected models.</value>
        public AssemblyItemModel[] ConnectedModels => ConnectedModelsLocal ?? (ConnectedModelsLocal =
            _featureTreeModel.Parent.GetItemsByEntities(_translatedFeature.ConnectedModels).ToArray());

        /// <summary> Create a new branch model.</summary>
        /// <param name="graphics3DModel">The 3D graphics model.</param>
        /// <param name="cadModelItemModel">This branch item belongs to this CAD model.</param>
        /// <param name="parent">This branch item's parent.</param>
        /// <param name="featureTreeModel">The feature tree item.</param>
        /// <param name="featurePointer">The feature pointer.</param>
        /// <param name="featureCounter">The feature counter.</param>
        /// <returns>the branch model.</returns>
        public static FeatureBranchModel Create(Graphics3DModel graphics3DModel, CADModelItemModel cadModelItemModel,
            AssemblyBranchItemModel parent,
            FeatureTreeModel featureTreeModel, nint featurePointer, int featureCounter)
        {
            FeatureTranslator.TranslatedFeature translatedFeature = default;
            string name = null;
            // The name returned here is not used; the display name is built from
            // translatedFeature.Name.
            FeatureTranslator.GetTranslatedFeature(featurePointer, ref translatedFeature, ref name);

            // The counter goes into the generated name, so features with an empty or repeated name
            // can still be told apart.
            var featureName = CreateAssemblyItemName(translatedFeature.Name, "FeatureBranch", Graphics3DModel.FeatureGroupTranslation, featureCounter);

            return new FeatureBranchModel(parent, graphics3DModel, cadModelItemModel, featureTreeModel, translatedFeature,
                featurePointer, featureName) { Index = featureCounter };
        }

        /// <summary> Whether the items created for this feature are shown in the tree: the feature
        /// must be shown in the tree, and either its parent feature or the feature itself
        /// must be applied.</summary>
        /// <param name="feature">The feature entity pointer.</param>
        /// <param name="parentFeaturePointer">The parent feature entity.</param>
        /// <returns>true if the feature appears in the tree and false otherwise.</returns>
        public static bool AppearsInTree(nint feature, nint parentFeaturePointer)
        {
            string message;
            if (!FeatureTranslator.IsFeatureShownInTree(feature, out message))
            {
                return false;
            }

            // The feature is hidden only when both the parent and the feature itself are not
            // applied; either one being applied is enough.
            if (!FeatureTranslator.IsFeatureApplied(parentFeaturePointer, ref message) &&
                !FeatureTranslator.IsFeatureApplied(feature, ref message))
            {
                return false;
            }
            

            return true;
        }

        /// <summary>Sets whether the highlight style is enabled or disabled.</summary>
        /// <param name="enable">Enable or disable.</param>
        public override void SetHighlightStyle(bool enable)
        {
            // The first call resolves and caches the connected models, so highlighting depends on
            // the parent tree being populated.
            foreach (var model in ConnectedModels)
            {
                model.SetHighlightStyle(enable);
            }
        }

        private FeatureBranchModel(AssemblyBranchItemModel parent, Graphics3DModel graphics3DModel,
            CADModelItemModel cadModelItemModel, FeatureTreeModel featureTreeModel,
            FeatureTranslator.TranslatedFeature translatedFeature, nint featurePointer, string featureName) 
            : base(AssemblyItemType.FeatureBranch, graphics3DModel, cadModelItemModel,
                Graphics3DModel.FeatureGroupTranslation, (HPS.Component)null, parent, null)
        {
            Name = featureName;
            _translatedFeature = translatedFeature;
            _featureTreeModel = featureTreeModel;
            Type = _translatedFeature.type;
            _exchangeEntity = featurePointer;
        }
    }
}
