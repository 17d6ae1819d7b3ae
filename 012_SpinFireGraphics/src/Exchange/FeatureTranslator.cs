using System;

namespace SpinFire.Graphics.Models.Features
{
    /// <summary>
    /// Reads an Exchange feature-tree entity (a modelling feature of the CAD history): its name,
    /// kind, the bodies it made and whether it is applied and shown, from the data the Exchange
    /// reader holds for the entity.
    /// </summary>
    public static partial class FeatureTranslator
    {
        /// <summary>What a feature entity holds. A default value has no name, type None and no models.</summary>
        public struct TranslatedFeature
        {
            public string Name;
            public FeatureModel.FeatureType type;
            public IntPtr[] ConnectedModels;
            public bool IsApplied;
            public bool IsShownInTree;
        }

        /// <summary>The feature's values and name; false, leaving both as they are, when the entity holds no feature.</summary>
        public static bool GetTranslatedFeature(IntPtr feature, ref TranslatedFeature translatedFeature, ref string name)
        {
            if (!(HPS.Exchange.Entity.GetData(feature) is TranslatedFeature found))
            {
                return false;
            }
            translatedFeature = found;
            translatedFeature.ConnectedModels ??= new IntPtr[0];
            name = found.Name;
            return true;
        }

        /// <summary>Whether the feature is shown in the feature tree; false with the reason for an entity that holds no feature.</summary>
        public static bool IsFeatureShownInTree(IntPtr feature, out string message)
        {
            message = null;
            if (HPS.Exchange.Entity.GetData(feature) is TranslatedFeature found)
            {
                return found.IsShownInTree;
            }
            message = "The entity holds no feature.";
            return false;
        }

        /// <summary>Whether the feature is applied to the model; false with the reason for an entity that holds no feature.</summary>
        public static bool IsFeatureApplied(IntPtr feature, ref string message)
        {
            if (HPS.Exchange.Entity.GetData(feature) is TranslatedFeature found)
            {
                return found.IsApplied;
            }
            message = "The entity holds no feature.";
            return false;
        }
    }
}
