namespace SpinFire.Graphics.Models.Features
{
    #region Using Statements

    using HPS;
    using SpinFire.Graphics.Models.Assembly;

    #endregion

    /// <summary> This model holds all of the needed information about the 
    /// assembly feature tree item.</summary>
    public class FeatureTreeModel : AssemblyBranchItemModel
    {
        /// <summary> Creates a feature tree model for the CAD model.</summary>
        /// <param name="graphics3DModel">The 3D graphics model.</param>
        /// <param name="cadModelItemModel">This branch item belongs to this CAD model.</param>
        /// <param name="parent">This branch item's parent.</param>
        /// <returns>The model with all initialized values.</returns>
        public static FeatureTreeModel Create(Graphics3DModel graphics3DModel,
            CADModelItemModel cadModelItemModel, AssemblyBranchItemModel parent)
        {
            // The feature tree has no exchange entity of its own; it is a grouping node under the
            // given parent.
            return new FeatureTreeModel(parent, graphics3DModel, cadModelItemModel);
        }

        private FeatureTreeModel(AssemblyBranchItemModel parent, Graphics3DModel graphics3DModel,
            CADModelItemModel cadModelItemModel) 
            : base(AssemblyItemType.FeatureTree, graphics3DModel, cadModelItemModel,
                Graphics3DModel.FeaturesTranslation, (HPS.Component)null, parent, null)
        {
        }
    }
}
