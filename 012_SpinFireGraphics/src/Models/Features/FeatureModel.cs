namespace SpinFire.Graphics.Models.Features
{
    #region Using Statements

    using SpinFire.Graphics.Models.Assembly;
    using System.Linq;

    #endregion

    /// <summary> This model holds all of the needed information about an 
    /// assembly feature item.</summary>
    public partial class FeatureModel : AssemblyItemModel
    {
        private readonly FeatureTranslator.TranslatedFeature _translatedFeature;
        private readonly FeatureTreeModel _featureTreeModel;
        private FeatureType _type;
        private readonly nint _exchangeEntity;
        /// <summary>
        /// Filled on first access to ConnectedModels and then reused without being refreshed.
        /// </summary>
        private AssemblyItemModel[] ConnectedModelsLocal;

        /// <summary> Gets the feature type.</summary>
        /// <value> The feature type.</value>
        internal FeatureType Type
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

        /// <summary> Types of features.</summary>
        public enum FeatureType
        {
            /// <summary>
            /// None is zero, so a default TranslatedFeature maps to None.
            /// </summary>
            None = 0,
            Hole,
            Pattern,
            Sketch,
            Thread,
            Extrusion,
            Revolution,
            Cosmetic,
            Chamfer,
            Fillet,
            Mirror,
            Symmetry,
            Translation,
            Rotation,
            Plane,
            Point,
            Direction,
            Curve,
            Analysis,
            ImportedSolid,
            Surface,
            Block,
            Sphere,
            Cone,
            Cylinder,
            Torus,
            Dome,
            Helix,
            TruncatedPrism,
            Blend,
            Groove,
            Pocket,
            Sweep,
            CoordinateSystem,
            Pipe,
            Group,
            GroupPattern,
            Instance,
            Package,
            Shell,
            Trim,
            Split,
            Sew,
            Rib,
            Draft,
            Hollow,
            Quilt,
            LocalPush,
            BooleanOperation,
            Intersection,
            CutOut,
            Merge,
            Scale,
            Offset,
            Transformation,
            Material,
            Thickness,
            RemoveFace,
            UserDefined,
            Member,
            CutOutNext,
        }

        /// <summary> Create a new feature model.</summary>
        /// <param name="graphics3DModel">The 3D graphics model.</param>
        /// <param name="cadModelItemModel">This feature item belongs to this CAD model.</param>
        /// <param name="parent">This feature item's parent.</param>
        /// <param name="featureTreeModel">The feature tree item.</param>
        /// <param name="featurePointer">The feature pointer.</param>
        /// <param name="featureCounter">The feature counter.</param>
        /// <returns>the feature model.</returns>
        public static FeatureModel Create(Graphics3DModel graphics3DModel, CADModelItemModel cadModelItemModel,
            AssemblyBranchItemModel parent,
            FeatureTreeModel featureTreeModel, nint featurePointer, int featureCounter)
        {
            FeatureTranslator.TranslatedFeature translatedFeature = default;
            string name = null;
            // The returned name is not used; the item name comes from translatedFeature.Name.
            FeatureTranslator.GetTranslatedFeature(featurePointer, ref translatedFeature, ref name);

            // The counter keeps names distinct when features share a name or have none.
            var featureName = CreateAssemblyItemName(translatedFeature.Name, "Feature",
                Graphics3DModel.FeatureTranslation, featureCounter);

            return new FeatureModel(parent, graphics3DModel, cadModelItemModel, featureTreeModel, translatedFeature,
                featurePointer, featureName) { Index = featureCounter };
        }

        /// <summary>Sets whether the highlight style is enabled or disabled.</summary>
        /// <param name="enable">Enable or disable.</param>
        public override void SetHighlightStyle(bool enable)
        {
            // Highlighting applies to the connected items, not to the feature entry itself.
            foreach (var model in ConnectedModels)
            {
                model.SetHighlightStyle(enable);
            }
        }

        private FeatureModel(AssemblyBranchItemModel parent, Graphics3DModel graphics3DModel,
            CADModelItemModel cadModelItemModel, FeatureTreeModel featureTreeModel,
            FeatureTranslator.TranslatedFeature translatedFeature, nint featurePointer, string featureName) 
            : base(AssemblyItemType.Feature, graphics3DModel, cadModelItemModel,
                Graphics3DModel.FeatureTranslation, (HPS.Component)null, parent, null)
        {
            Name = featureName;
            _translatedFeature = translatedFeature;
            _featureTreeModel = featureTreeModel;
            Type = _translatedFeature.type;
            _exchangeEntity = featurePointer;
        }
    }
}
