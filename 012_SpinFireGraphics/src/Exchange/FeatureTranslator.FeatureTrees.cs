using System;
using System.Collections.Generic;
using System.Linq;
using Entity = HPS.Exchange.Entity;

namespace SpinFire.Graphics.Models.Features
{
    public static partial class FeatureTranslator
    {
        /// <summary>
        /// The feature trees of a product occurrence: its child entities that hold features of
        /// their own (a tree holds its features as children, each feature its sub-features).
        /// </summary>
        public static bool GetFeatureTrees(IntPtr productOccurrence, ref IntPtr[] featureTrees, ref string errorMessage)
        {
            featureTrees = Entity.GetChildren(productOccurrence)
                .Where(child => !IsFeature(child) && Entity.GetChildren(child).Any(IsFeature)).ToArray();
            return true;
        }

        /// <summary>The features under a feature tree or feature; with <paramref name="shownOnly"/> only those shown in the tree.</summary>
        public static bool GetFeatures(IntPtr entity, bool shownOnly, ref List<IntPtr> features, ref string errorMessage)
        {
            features = Entity.GetChildren(entity).Where(child => IsFeature(child) && (!shownOnly || IsFeatureShownInTree(child, out _))).ToList();
            return true;
        }

        /// <summary>Every feature under a feature tree.</summary>
        public static bool GetFeatures(IntPtr featureTree, ref List<IntPtr> features, ref string errorMessage) =>
            GetFeatures(featureTree, false, ref features, ref errorMessage);

        private static bool IsFeature(IntPtr entity) => Entity.GetData(entity) is TranslatedFeature;
    }
}
