using System;

namespace SpinFire.Graphics.Utilities
{
    /// <summary>The product's own attributes on Exchange entities.</summary>
    public static class PropertyDataUtilities
    {
        /// <summary>Stores the product's attribute (an ID, a GUID) on the entity; see ExchangeUtility.SetStringProperty.</summary>
        public static bool CreatePellenixAttribute(IntPtr entity, string name, string value, bool overwrite, out string errorMessage) =>
            SpinFire.Exchange.ExchangeUtility.SetStringProperty(entity, name, value, overwrite, out errorMessage);

        /// <summary>
        /// The external metadata of the material attached to the entity, as the Exchange reader holds
        /// it for the entity; false when it holds none. The file it came from is not kept, so
        /// originalFileName is null.
        /// </summary>
        public static bool TryGetExternalMetadataForMaterial(IntPtr entity, out ExternalMetadataInfo[] externalMetadata, out string originalFileName)
        {
            externalMetadata = HPS.Exchange.Entity.GetData(entity) as ExternalMetadataInfo[];
            originalFileName = null;
            return externalMetadata != null;
        }
    }

    /// <summary>One external metadata entry of a material: its key, its value and where it comes from.</summary>
    public class ExternalMetadataInfo
    {
        public enum PropertyExternalStatus
        {
            /// <summary>The key is not one the product's assembly structure knows (kept as text).</summary>
            UnknownInPOAS,
            /// <summary>The value is inherited from the material (a number).</summary>
            Inherited
        }

        public string KeyName { get; set; }

        public string Value { get; set; }

        public PropertyExternalStatus Status { get; set; }
    }
}
