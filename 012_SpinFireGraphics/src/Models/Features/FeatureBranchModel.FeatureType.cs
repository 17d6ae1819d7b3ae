namespace SpinFire.Graphics.Models.Features
{
    public partial class FeatureBranchModel
    {
        /// <summary> Gets the feature type, as the tree's templates read it.</summary>
        public FeatureModel.FeatureType FeatureType => Type;
    }
}
