namespace SpinFire.Graphics.Models.Features
{
    public partial class FeatureModel
    {
        /// <summary> Gets the feature type, as the tree's templates read it.</summary>
        public FeatureType FeatureModelType => Type;
    }
}
