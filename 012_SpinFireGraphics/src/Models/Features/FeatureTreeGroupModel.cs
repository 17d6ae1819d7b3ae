namespace SpinFire.Graphics.Models.Features
{
    #region Using Statements

    using SpinFire.Graphics.Models.Assembly;
    using System.Collections.Generic;
    using SpinFire.IO;

    #endregion

    /// <summary> This model holds all of the needed information about a 
    /// assembly feature tree group.</summary>
    public class FeatureTreeGroupModel
    {
        private List<FeatureTreeModel> _featureTreeModels;

        /// <summary> Gets or sets the feature tree items.</summary>
        /// <value> The feature trees.</value>
        public List<FeatureTreeModel> FeatureTreeModels
        {
            get => _featureTreeModels;
            set => _featureTreeModels = value;
        }

        /// <summary> Whether this assembly item model contains feature trees.</summary>
        /// <param name="assemblyItemModel">The assembly item model.</param>
        /// <returns>true if it contains feature tree and false otherwise.</returns>
        public static bool AssemblyItemContainsFeatureTrees(AssemblyItemModel assemblyItemModel)
        {
            // The checks short-circuit in order, so the serialize lookup only runs for product
            // occurrences with feature trees enabled; the extension identifier it returns is
            // discarded.
            return assemblyItemModel.Graphics3DModel.IsFeatureTreesEnabled &&
                assemblyItemModel.Type == AssemblyItemModel.AssemblyItemType.ProductOccurrence &&
                SerializeManager.GetObject(assemblyItemModel.GetExchangeEntity(),
                    out string extensionIdentifier);
        }

        /// <summary> The feature tree group model.</summary>
        public FeatureTreeGroupModel()
        {
            // Starts with an empty list so callers can add trees without a null check, although
            // the setter still allows null.
            FeatureTreeModels = new List<FeatureTreeModel>();
        }
    }
}
